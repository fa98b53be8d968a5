using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Data.Model {
    /// <summary>
    /// Holds one worker's contact details, a link to its owning User, and a fixed weekly timetable
    /// of 28 DateTime properties.
    /// </summary>
    public class Worker
    {
        /// <summary>
        /// [Key] makes ID the primary key even though its name alone would not need the attribute.
        /// </summary>
        [Key]
        public Guid ID { get; set; }
        public String Name { get; set; }
        public String Email { get; set; }
        public String Phone { get; set; }
        public String Photo { get; set; }
        /// <summary>
        /// Hash and Salt are plain strings with no length or format constraint at this level.
        /// </summary>
        public String Hash { get; set; }
        public String Salt { get; set; }
        
        /// <summary>
        /// The attribute names the User navigation property below, so UserID and User describe one
        /// relationship.
        /// </summary>
        [ForeignKey("User")]
        public Guid UserID { get; set; }
        /// <summary>
        /// Being virtual lets Entity Framework replace it with a lazy-loading proxy when that
        /// feature is turned on.
        /// </summary>
        public virtual User User { get; set; }
        
        /// <summary>
        /// Each day has four properties, declared in the order lunch end, lunch start, work end,
        /// work start. DateTime is non-nullable, so an unset slot holds DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime LunchEndMonday { get; set; }
        public DateTime LunchStartMonday { get; set; }
        public DateTime WorkEndMonday { get; set; }
        public DateTime WorkStartMonday { get; set; }
        public DateTime LunchEndTuesday { get; set; }
        public DateTime LunchStartTuesday { get; set; }
        public DateTime WorkEndTuesday { get; set; }
        public DateTime WorkStartTuesday { get; set; }
        public DateTime LunchEndWednesday { get; set; }
        public DateTime LunchStartWednesday { get; set; }
        public DateTime WorkEndWednesday { get; set; }
        public DateTime WorkStartWednesday { get; set; }
        public DateTime LunchEndThursday { get; set; }
        public DateTime LunchStartThursday { get; set; }
        public DateTime WorkEndThursday { get; set; }
        public DateTime WorkStartThursday { get; set; }
        public DateTime LunchEndFriday { get; set; }
        public DateTime LunchStartFriday { get; set; }
        public DateTime WorkEndFriday { get; set; }
        public DateTime WorkStartFriday { get; set; }
        public DateTime LunchEndSaturday { get; set; }
        public DateTime LunchStartSaturday { get; set; }
        public DateTime WorkEndSaturday { get; set; }
        public DateTime WorkStartSaturday { get; set; }
        /// <summary>
        /// Sunday closes the seven-day set, matching the block declared for every earlier weekday.
        /// </summary>
        public DateTime LunchEndSunday { get; set; }
        public DateTime LunchStartSunday { get; set; }
        public DateTime WorkEndSunday { get; set; }
        public DateTime WorkStartSunday { get; set; }
    }
}
