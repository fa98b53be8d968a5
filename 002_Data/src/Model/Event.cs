/*
 * Entity for an event owned by a User, with text, an image string, raw video bytes and a Start–End
 * range. EventViewModel copies all of it except Video and UserID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Event
    {
        [Key]
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public byte[] Video { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        [ForeignKey(nameof(User))]
        public Guid UserID { get; set; }
        public virtual User User { get; set; }
    }
}
