/*
 * A product comment with author, content, Rate, date and the Accepted and Hidden flags, all set by
 * callers.
 */
using System;

namespace ShopModel
{
    public class Comment
    {
        public int CommentID { get; set; }
        public string Author { get; set; }
        public string Content { get; set; }
        public int Rate { get; set; }
        public DateTime Date { get; set; }
        public bool Accepted { get; set; }
        public bool Hidden { get; set; }
    }
}
