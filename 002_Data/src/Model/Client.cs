/*
 * Entity for a customer registered under one User, holding contact data, a fidelity point balance,
 * a birth date and stored Hash and Salt strings. ClientViewModel exposes part of it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Client
    {
        [Key]
        public Guid ID { get; set; }

        [Display(Name = "Nome")]
        public string Name { get; set; }
        public string Email { get; set; }
        public string MediaID { get; set; }
        public double FidelityPoints { get; set; }
        public string Hash { get; set; }
        public string Salt { get; set; }
        public DateTime BirthDate { get; set; }

        [ForeignKey(nameof(User))]
        public Guid UserID { get; set; }
        public virtual User User { get; set; }

        /// <summary>
        /// It has no setter, so it is rebuilt on each read: Name "A" and Email "a@b" yield "A
        /// (a@b)", and a null Name gives " (a@b)".
        /// </summary>
        public virtual string NameAndEmail => $"{Name} ({Email})";
    }
}
