/*
 * Entity for a bookable service owned by a User. It holds the service's duration, minimum booking
 * notice, price in money and points, the points earned, and whether it can overlap another
 * service. ServiceWorker rows tie it to the workers who perform it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Service
    {
        [Key]
        public Guid ID { get; set; }

        [Display(Name = "Nome")]
        public string Name { get; set; }

        [Display(Name = "Descrição")]
        public string Description { get; set; }

        [Display(Name = "Tempo para realizar (minutos)")]
        public int TimeInMinutes { get; set; }

        [Display(Name = "Tempo minimo de antecedência ao agendar (minutos)")]
        public int AntecedenceRequiredInMinutes { get; set; }

        [Display(Name = "Custo")]
        public decimal Value { get; set; }

        [Display(Name = "Custo em pontos")]
        public double ValueInFidelityPoints { get; set; }

        [Display(Name = "Pontos ganhos ao comprar")]
        public double FidelityPointsOwnedOnBuyed { get; set; }

        [Display(Name = "Pode ser realizado ao mesmo tempo que outro serviço")]
        public bool CanBePerformedAsync { get; set; }

        [ForeignKey(nameof(User))]
        public Guid UserID { get; set; }
        public virtual User User { get; set; }
        /// <summary>
        /// It has no setter, so it is recomputed on each read: Name "Cut" with TimeInMinutes 30
        /// gives "Cut (30 min)".
        /// </summary>
        public virtual string NameAndTime => $"{Name} ({TimeInMinutes} min)";

        public virtual IEnumerable<ServiceWorker> ServiceWorker { get; set; }
    }
}
