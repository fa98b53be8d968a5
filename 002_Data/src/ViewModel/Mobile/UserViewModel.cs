/*
 * Mobile view of a User, converted implicitly.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class UserViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Instagram { get; set; }
        public string IDL { get; set; }
        public bool IsValid { get; set; }
        public string IDBI { get; set; }
        public string Address { get; set; }
        public string AddressIOS { get; set; }

        /// <summary>
        /// The conversion copies the name, both addresses, the ID, IDL and Instagram, and it sets
        /// IsValid to true for every converted user. IDBI is not set here, and the Hash, Salt and
        /// AppCenter fields stay on the entity.
        /// </summary>
        public static implicit operator UserViewModel(User data)
        {
            return new UserViewModel
            {
                Name = data.Name,
                Address = data.Address,
                AddressIOS = data.AddressIOS,
                ID = data.ID,
                IDL = data.IDL,
                Instagram = data.Instagram,
                IsValid = true
            };
        }
    }
}
