/*
 * Flat mobile view of an OrderService. It is produced by an explicit cast that renames the total
 * fields to Value, ValueFidelity and FidelityPointsReceived.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class ClientOrderServiceViewModel
    {
        public Guid WorkerID { get; set; }
        public Guid OrderServiceID { get; set; }
        public Guid ServiceID { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public decimal Value { get; set; }
        public double ValueFidelity { get; set; }
        public double FidelityPointsReceived { get; set; }

        /// <summary>
        /// The cast reads ServiceID.Value, so a null ServiceID throws InvalidOperationException,
        /// and a null v throws NullReferenceException.
        /// </summary>
        public static explicit operator ClientOrderServiceViewModel(OrderService v)
        {
            // The Client and Order links are dropped, and only IDs, times and amounts are kept.
            return new ClientOrderServiceViewModel
            {
                End = v.End,
                FidelityPointsReceived = v.TotalFidelityPointsReceived,
                OrderServiceID = v.ID,
                ServiceID = v.ServiceID.Value,
                Start = v.Start,
                Value = v.TotalPrice,
                ValueFidelity = v.TotalPriceFidelityPoints,
                WorkerID = v.WorkerID
            };
        }
    }
}
