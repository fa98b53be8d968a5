/*
 * Mobile view of an ad, built from Ads by an explicit cast.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class AdsViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Link { get; set; }
        public decimal Value { get; set; }
        public double ValueFidelity { get; set; }
        public double FidelityPointsReceived { get; set; }
        public string Image { get; set; }

        /// <summary>
        /// The cast copies only Link, ID, Name and Image, so Value, ValueFidelity and
        /// FidelityPointsReceived stay zero unless set after the cast.
        /// </summary>
        public static explicit operator AdsViewModel(Ads v)
        {
            return new AdsViewModel
            {
                Link = v.Link,
                ID = v.ID,
                Name = v.Name,
                Image = v.Image
            };
        }
    }
}
