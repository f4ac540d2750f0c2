/*
 * For one product, the count of its comments and the dates of the first and last.
 */
using System;

namespace ShopModel
{
    public class CommentStatistics
    {
        public int ProductID { get; set; }
        public string ProductName { get; set; }
        public DateTime FirstCommentDate { get; set; }
        public DateTime LastCommentDate { get; set; }
        public int Count { get; set; }
    }
}
