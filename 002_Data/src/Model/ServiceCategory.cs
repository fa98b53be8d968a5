/*
 * Entity for a named group of services owned by a User, exposing the grouped Service entries
 * through the Services navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class ServiceCategory
    {
        [Key]
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        [ForeignKey(nameof(User))]
        public Guid UserID { get; set; }
        public virtual User User { get; set; }
        public virtual IEnumerable<Service> Services { get; set; }
    }
}
