/*
 * Start–End time range whose only constructor takes both bounds, so it has no parameterless
 * construction.
 */
using System;

namespace Data.ViewModel.Mobile
{
    public class PeriodViewModel
    {
        public PeriodViewModel(DateTime Start, DateTime End)
        {
            this.Start = Start;
            this.End = End;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
