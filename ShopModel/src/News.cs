/*
 * A news item: nullable NewsID, title, content and date.
 */
using System;

namespace ShopModel
{
    public class News
    {
        public int? NewsID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime Date { get; set; }
    }
}
