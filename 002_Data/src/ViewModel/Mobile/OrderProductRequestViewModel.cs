/*
 * One product line in an order request, giving the product ID, the quantity and the totals in
 * money and points.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class OrderProductRequestViewModel
    {
        public Guid ProductID { get; set; }
        public int Quantity { get; set; }

        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }
    }
}
