/*
 * Entity for one product line of an Order: the product, the client, a quantity, the line's totals
 * in money and points, and the date the client picks it up.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{

    public class OrderProduct
    {
        [Key]
        public Guid ID { get; set; }

        /// <summary>
        /// OrderID is non-nullable, so each product line must belong to an order, whereas ProductID
        /// and ClientID may be null.
        /// </summary>
        [ForeignKey(nameof(Order))]
        public Guid OrderID { get; set; }
        public virtual Order Order { get; set; }

        [ForeignKey(nameof(Product))]
        public Guid? ProductID { get; set; }
        public virtual Product Product { get; set; }

        [ForeignKey(nameof(Client))]
        public Guid? ClientID { get; set; }
        public virtual Client Client { get; set; }

        [Display(Name = "Quantidade")]
        public int Quantity { get; set; }

        [Display(Name = "Valor total")]
        public decimal TotalPrice { get; set; }

        [Display(Name = "Valor total em pontos")]
        public double TotalPriceFidelityPoints { get; set; }

        [Display(Name = "Pontos recebidos pelo cliente")]
        public double TotalFidelityPointsReceived { get; set; }

        [Display(Name = "Data em que o cliente vai retirar")]
        public DateTime Date { get; set; }
    }
}
