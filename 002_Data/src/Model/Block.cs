/*
 * Entity for a worker's time block running from Start to End, with a required Worker, an optional
 * User and a TipoBlock kind.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Block
    {
        [Key]
        public Guid ID { get; set; }

        /// <summary>
        /// This key is non-nullable, so every block must belong to a worker, while UserID below is
        /// nullable and may be left empty.
        /// </summary>
        [ForeignKey(nameof(Worker))]
        [Display(Name = "Funcionário")]
        public Guid WorkerID { get; set; }

        [Display(Name = "Funcionário")]
        public virtual Worker Worker { get; set; }

        [ForeignKey(nameof(User))]
        [Display(Name = "User")]
        public Guid? UserID { get; set; }

        public virtual User User { get; set; }

        /// <summary>
        /// "{0:g}" shows the date with a short time in the current culture's general pattern, and
        /// End uses the same format.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "Data e hora de início")]
        [DisplayFormat(DataFormatString = "{0:g}")]
        public DateTime Start { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "Data e hora de término")]
        [DisplayFormat(DataFormatString = "{0:g}")]
        public DateTime End { get; set; }

        /// <summary>
        /// Backing field for Tipo, which the property reads and writes directly with no checks.
        /// </summary>
        private TipoBlock tipo;
        [Display(Name = "Tipo de repetição")]
        public TipoBlock Tipo
        {
            get => tipo;
            set => this.tipo = value;
        }
    }
}
