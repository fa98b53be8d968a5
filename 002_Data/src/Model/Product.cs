/*
 * Entity for a catalog product owned by a User, priced both in money and in fidelity points, plus
 * the points a buyer earns. ProductViewModel maps it for mobile clients.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Product
    {
        [Key]
        public Guid ID { get; set; }

        [Display(Name = "Nome")]
        public string Name { get; set; }
        public string Description { get; set; }

        [Display(Name = "Valor")]
        public decimal Value { get; set; }

        [Display(Name = "Valor (em pontos)")]
        public double ValueInFidelityPoints { get; set; }

        /// <summary>
        /// ProductViewModel exposes this value as FidelityPointsReceived.
        /// </summary>
        [Display(Name = "Pontos ganhos pelo cliente ao comprar")]
        public double FidelityPointsOwnedOnBuyed { get; set; }
        public string Photo { get; set; }

        [ForeignKey(nameof(User))]
        public Guid UserID { get; set; }
        public virtual User User { get; set; }
    }
}
