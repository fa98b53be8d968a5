/*
 * Product line in an order response, nesting a ProductViewModel together with the client ID, the
 * quantity and the line totals.
 */
using System;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class OrderProductViewModel
    {
        public ProductViewModel Product { get; set; }
        public Guid ClientID { get; set; }
        public int Quantity { get; set; }

        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }
    }
}
