/*
 * Entity for one booking made for a Client under a User. It groups OrderService and OrderProduct
 * lines and keeps order-wide totals both in money and in fidelity points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Order
    {
        [Key]
        public Guid ID { get; set; }

        /// <summary>
        /// DataType.Date marks this value for date-only display, while FirstServiceDate below also
        /// keeps the time.
        /// </summary>
        [Display(Name = "Data de cadastro do agendamento")]
        [DataType(DataType.Date)]
        public DateTime RegisterDate { get; set; }

        [Display(Name = "Horário do primeiro serviço")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:g}")]
        public DateTime FirstServiceDate { get; set; }

        [ForeignKey(nameof(User))]
        public Guid? UserID { get; set; }
        public virtual User User { get; set; }

        [ForeignKey(nameof(Client))]
        [Display(Name = "Cliente")]
        public Guid? ClientID { get; set; }

        public virtual Client Client { get; set; }
        public virtual List<OrderService> Services { get; set; }
        public virtual List<OrderProduct> Products { get; set; }

        /// <summary>
        /// Money totals are decimal while point totals are double, so sums of points can carry
        /// binary rounding.
        /// </summary>
        [Display(Name = "Preço total (todos os serviços produtos)")]
        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }
        /// <summary>
        /// This flag is stored on its own and is not derived from the point totals above.
        /// </summary>
        public bool FidelityPointsGiven { get; set; }
    }
}
