/*
 * Order request for one client under one user. Services and Products start as empty lists, so they
 * can be enumerated without a null check unless they are set to null.
 */
using System;
using System.Collections.Generic;

namespace Data.ViewModel.Mobile
{
    public class OrderRequestViewModel
    {
        public Guid UserID { get; set; }
        public Guid ClientID { get; set; }
        public IEnumerable<OrderServiceRequestViewModel> Services { get; set; } = new List<OrderServiceRequestViewModel>();
        public IEnumerable<OrderProductRequestViewModel> Products { get; set; } = new List<OrderProductRequestViewModel>();
    }
}
