/*
 * Mobile view of a Product, built by an explicit cast.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class ProductViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public double ValueFidelity { get; set; }
        public double FidelityPointsReceived { get; set; }
        public string Photo { get; set; }

        /// <summary>
        /// The cast renames FidelityPointsOwnedOnBuyed to FidelityPointsReceived and
        /// ValueInFidelityPoints to ValueFidelity. The owning User is not copied, and a null v
        /// throws NullReferenceException.
        /// </summary>
        public static explicit operator ProductViewModel(Product v)
        {
            return new ProductViewModel
            {
                Description = v.Description,
                FidelityPointsReceived = v.FidelityPointsOwnedOnBuyed,
                ID = v.ID,
                Name = v.Name,
                Photo = v.Photo,
                Value = v.Value,
                ValueFidelity = v.ValueInFidelityPoints
            };
        }
    }
}
