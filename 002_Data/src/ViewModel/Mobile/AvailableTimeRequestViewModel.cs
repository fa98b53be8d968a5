/*
 * Request for the free time slots of one service and worker on a given day, listing periods to
 * skip. PeriodsToIgnore starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Data.ViewModel.Mobile
{
    public class AvailableTimeRequestViewModel
    {
        public Guid UserID { get; set; }
        public Guid ServiceID { get; set; }
        public Guid WorkerID { get; set; }
        public DateTime Day { get; set; }
        public Guid ClientID { get; set; }
        public List<PeriodViewModel> PeriodsToIgnore { get; set; } = new List<PeriodViewModel>();
    }
}
