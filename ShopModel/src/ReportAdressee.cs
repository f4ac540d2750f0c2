/*
 * An email and user Guid with flags for daily and monthly reports.
 */
using System;

namespace ShopModel
{
    public class ReportAdressee
    {
        public string Email { get; set; }
        public Guid UserGuid { get; set; }
        public bool DailyReport { get; set; }
        public bool MonthlyReport { get; set; }
    }
}
