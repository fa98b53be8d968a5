/*
 * Mobile view of a Client with its ID, name, birth date and point balance.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class ClientViewModel
    {
        public Guid ID { get; set; }
        public double FidelityPoints { get; set; }
        public DateTime BirthDate { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The conversion is implicit, so a Client can be assigned directly, and the email,
        /// MediaID, Hash and Salt are not copied.
        /// </summary>
        public static implicit operator ClientViewModel(Client v)
        {
            return new ClientViewModel
            {
                ID = v.ID,
                BirthDate = v.BirthDate,
                FidelityPoints = v.FidelityPoints,
                Name = v.Name
            };
        }
    }
}
