/*
 * Named segment referenced by Ads and User, whose validation rejects a null, empty or
 * whitespace-only Name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Data.Model
{
    public class Segmento
    {
        [Key]
        public Guid ID { get; set; }

        [Display(Name = "Nome")]
		[Required(ErrorMessage = "Forneça um nome", AllowEmptyStrings = false)]
		public string Name { get; set; }
    }
}
