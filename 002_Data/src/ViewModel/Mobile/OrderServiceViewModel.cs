/*
 * Service line in an order response, nesting ServiceViewModel and WorkerViewModel. It flattens the
 * client to ClientID and ClientName and carries the slot and the line totals.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class OrderServiceViewModel
    {
        public Guid ID { get; set; }
        public Guid ClientID { get; set; }
        public string ClientName { get; set; }
        public ServiceViewModel Service { get; set; }
        public WorkerViewModel Worker { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }
    }
}
