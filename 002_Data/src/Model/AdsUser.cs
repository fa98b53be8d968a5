/*
 * Join entity that links one User to one Ads row. Both foreign keys are nullable, so either side
 * may be absent, and each pair gets its own Guid key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{

    public class AdsUser
    {
        [Key]
        public Guid ID { get; set; }

        [ForeignKey(nameof(User))]
        public Guid? UserID { get; set; }
        public virtual User User { get; set; }

        [ForeignKey(nameof(Ads))]
        public Guid? AdsID { get; set; }
        public virtual Ads Ads { get; set; }
    }
}
