/*
 * Records that an order had a status at a given date.
 */
using System;

namespace ShopModel
{
    public class RealizationLog
    {
        public int RealizationID { get; set; }
        public int StatusID { get; set; }
        public DateTime Date { get; set; }
    }
}
