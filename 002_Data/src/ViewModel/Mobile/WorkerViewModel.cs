/*
 * Mobile view of a Worker with its ID, name and photo, built by an explicit cast.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class WorkerViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }

        /// <summary>
        /// A null v throws NullReferenceException.
        /// </summary>
        public static explicit operator WorkerViewModel(Worker v)
        {
            return new WorkerViewModel
            {
                ID = v.ID,
                Name = v.Name,
                Photo = v.Photo
            };
        }
    }
}
