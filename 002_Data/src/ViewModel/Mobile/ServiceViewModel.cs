/*
 * Mobile view of a Service, built by an explicit cast that also flattens the service's
 * ServiceWorker rows into a list of worker IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Model;

namespace Data.ViewModel.Mobile
{
    public class ServiceViewModel
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public bool CanBePerformedAsync { get; set; }
        public int TimeInMinutes { get; set; }
        public int AntecedenceRequiredInMinutes { get; set; }

        public decimal Value { get; set; }
        public double ValueFidelity { get; set; }
        public double FidelityPointsReceived { get; set; }
        public List<Guid> WorkerIDs { get; set; }

        /// <summary>
        /// The point fields are renamed as in ProductViewModel, and the owning User is not copied.
        /// </summary>
        public static explicit operator ServiceViewModel(Service v)
        {
            // WorkerIDs needs ServiceWorker to be loaded: a null collection makes Select throw
            // ArgumentNullException, and any row with a null WorkerID throws
            // InvalidOperationException. Two rows give a two-element list.
            return new ServiceViewModel
            {
                ID = v.ID,
                AntecedenceRequiredInMinutes = v.AntecedenceRequiredInMinutes,
                CanBePerformedAsync = v.CanBePerformedAsync,
                Description = v.Description,
                FidelityPointsReceived = v.FidelityPointsOwnedOnBuyed,
                Name = v.Name,
                TimeInMinutes = v.TimeInMinutes,
                Value = v.Value,
                ValueFidelity = v.ValueInFidelityPoints,
                WorkerIDs = v.ServiceWorker.Select(d => d.WorkerID.Value).ToList()
            };
        }
    }
}
