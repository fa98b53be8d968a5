/*
 * Order response for one client, with totals in money and points plus service and product lines,
 * both lists starting empty.
 */
using System;
using System.Collections.Generic;

namespace Data.ViewModel.Mobile
{
    public class OrderViewModel
    {
        public Guid ClientID { get; set; }

        public decimal TotalPrice { get; set; }
        public double TotalPriceFidelityPoints { get; set; }
        public double TotalFidelityPointsReceived { get; set; }

        public List<OrderServiceViewModel> Services { get; set; } = new List<OrderServiceViewModel>();
        public List<OrderProductViewModel> Products { get; set; } = new List<OrderProductViewModel>();
    }
}
