/*
 * Entity for the account that owns the business data. Product, Service, Event, Client, Order,
 * Block and ServiceCategory rows point to it by UserID, and it exposes collections of workers,
 * products, services and events. It also stores Hash and Salt, an admin flag, and two parallel
 * sets of address and AppCenter settings, one plain and one suffixed IOS.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class User
    {
        [Key]
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Instagram { get; set; }
        public string IDL { get; set; }
        public string IDBI { get; set; }
        public string CNPJ { get; set; }
        public string Email { get; set; }
        public string Hash { get; set; }
        public string Salt { get; set; }
        public bool IsAdmin { get; set; }
        public bool Ready { get; set; }
        public string Address { get; set; }
        public int IntervalTime { get; set; }
        public string AppCenterUserName { get; set; }
        public string AppCenterAppName { get; set; }
        public string AppCenterTokenType { get; set; }
        public string AppCenterToken { get; set; }

        /// <summary>
        /// These mirror Address and the AppCenter fields above for the IOS variant, and
        /// UserViewModel carries both Address and AddressIOS.
        /// </summary>
        public string AddressIOS { get; set; }
        public string AppCenterUserNameIOS { get; set; }
        public string AppCenterAppNameIOS { get; set; }
        public string AppCenterTokenTypeIOS { get; set; }
        public string AppCenterTokenIOS { get; set; }

        [ForeignKey(nameof(Segmento))]
        public Guid? SegmentoID { get; set; }

        public virtual Segmento Segmento { get; set; }
        public virtual IEnumerable<Worker> Workers { get; set; }
        public virtual IEnumerable<Product> Products { get; set; }
        public virtual IEnumerable<Service> Services { get; set; }
        public virtual IEnumerable<Event> Events { get; set; }
    }
}
