/*
 * One service booking in an order request: which service, which worker, the Start–End slot, and
 * its totals in money and points.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class OrderServiceRequestViewModel
    {
        public Guid ServiceID { get; set; }
        public Guid WorkerID { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }
    }
}
