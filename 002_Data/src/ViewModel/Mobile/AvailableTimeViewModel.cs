/*
 * One hour of availability with its minutes, for example Hour 9 with Minutes [0, 30].
 */
using System.Collections.Generic;

namespace Data.ViewModel.Mobile
{
    public class AvailableTimeViewModel
    {
        public int Hour { get; set; }
        public List<int> Minutes { get; set; }
    }
}
