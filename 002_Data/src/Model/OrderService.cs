/*
 * Entity for one scheduled service inside an Order: which Service a Worker performs for which
 * Client, from Start to End, with the line's totals in money and fidelity points.
 * ClientOrderServiceViewModel flattens it for mobile clients.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class OrderService
    {
        [Key]
        public Guid ID { get; set; }

        /// <summary>
        /// Among the foreign keys only WorkerID is non-nullable, so the Order, Client and Service
        /// links may be empty.
        /// </summary>
        [ForeignKey(nameof(Order))]
        public Guid? OrderID { get; set; }
        public virtual Order Order { get; set; }

        [ForeignKey(nameof(Client))]
        public Guid? ClientID { get; set; }

        [Display(Name = "Cliente")]
        public virtual Client Client { get; set; }

        [ForeignKey(nameof(Service))]
        public Guid? ServiceID { get; set; }
        [Display(Name = "Serviço")]
        public virtual Service Service { get; set; }

        [ForeignKey(nameof(Worker))]
        [Display(Name = "Funcionário")]
        public Guid WorkerID { get; set; }
        [Display(Name = "Funcionário")]
        public virtual Worker Worker { get; set; }

        /// <summary>
        /// Start and End carry a full date and time, shown with the culture's short "g" pattern.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "Horário de início")]
        [DisplayFormat(DataFormatString = "{0:g}")]
        public DateTime Start { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "Horário de término")]
        [DisplayFormat(DataFormatString = "{0:g}")]
        public DateTime End { get; set; }

        /// <summary>
        /// The amount is in decimal money, while the two point fields below are double.
        /// </summary>
        [Display(Name = "Valor total")]
        public decimal TotalPrice { get; set; }

        [Display(Name = "Valor total em pontos")]
        public double TotalPriceFidelityPoints { get; set; }

        [Display(Name = "Pontos recebidos pelo cliente")]
        public double TotalFidelityPointsReceived { get; set; }
    }
}
