/*
 * Mobile view of an Event, converted implicitly.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class EventViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        /// <summary>
        /// The conversion copies the ID, the text, the image and the Start–End range. The Video
        /// bytes and the owning User are left out, and a null v throws NullReferenceException.
        /// </summary>
        public static implicit operator EventViewModel(Event v)
        {
            return new EventViewModel
            {
                ID = v.ID,
                Name = v.Name,
                Description = v.Description,
                Image = v.Image,
                Start = v.Start,
                End = v.End
            };
        }
    }
}
