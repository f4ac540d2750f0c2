/*
 * Stores product comments with a rate and the two flags accepted and hidden, and reads them back
 * for display, averaging and statistics. Public views and the average count only accepted, not
 * hidden comments. Staff change those flags in bulk from comma-separated ID lists that DAOBase.IDs
 * parses.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class CommentDAO : DAOBase
    {
        /// <summary>The product's comments: the accepted, not hidden ones, or with hidden all of them.</summary>
        public List<Comment> GetCommentForProduct(int productId, bool hidden)
        {
            // With hidden true the condition holds for every row of the product, so unaccepted and
            // hidden comments come back too; comment_id orders comments that share a date.
            return Query<Comment>("SELECT * FROM comments WHERE product_id = @p0 AND (@p1 OR (accepted AND NOT hidden)) ORDER BY date, comment_id",
                delegate(NpgsqlDataReader reader)
                {
                    Comment comment = new Comment();
                    comment.CommentID = Get<int>(reader, "comment_id");
                    comment.Author = Get<string>(reader, "author");
                    comment.Content = Get<string>(reader, "content");
                    comment.Rate = Get<int>(reader, "rate");
                    comment.Date = Get<DateTime>(reader, "date");
                    comment.Accepted = Get<bool>(reader, "accepted");
                    comment.Hidden = Get<bool>(reader, "hidden");
                    return comment;
                }, productId, hidden);
        }

        public bool AddCommentToProduct(Comment comment, int productId)
        {
            // Date, accepted and hidden are not inserted, so they take the table's defaults; the
            // generated ID is written back into the passed comment.
            comment.CommentID = (int)Scalar("INSERT INTO comments (product_id, author, content, rate) VALUES (@p0, @p1, @p2, @p3) RETURNING comment_id",
                productId, comment.Author, comment.Content, comment.Rate);
            return true;
        }

        /// <summary>The average rate of the product's accepted, not hidden comments; 0 when there are none.</summary>
        public decimal GetAvgRateForProduct(int _ProductID)
        {
            // Convert.ToDecimal takes whichever numeric type the driver returns for avg. Rates 4
            // and 5 give 4.5.
            return Convert.ToDecimal(Scalar("SELECT COALESCE(avg(rate), 0) FROM comments WHERE product_id = @p0 AND accepted AND NOT hidden", _ProductID));
        }

        /// <summary>The commented products with the dates of their first and last comment, the last commented first.</summary>
        public List<CommentStatistics> GetProductsSortedByCommentsDate(int? LanguageID)
        {
            // Unlike the average, these statistics count every comment, hidden and unaccepted ones
            // included; the product name is read in the language of @p0.
            return Query<CommentStatistics>("SELECT product_id, shop_text('product', product_id, 'name', @p0::int) AS name, min(date) AS first, max(date) AS last, count(*) AS count " +
                "FROM comments GROUP BY product_id ORDER BY last DESC", delegate(NpgsqlDataReader reader)
                {
                    CommentStatistics statistics = new CommentStatistics();
                    statistics.ProductID = Get<int>(reader, "product_id");
                    statistics.ProductName = Get<string>(reader, "name");
                    statistics.FirstCommentDate = Get<DateTime>(reader, "first");
                    statistics.LastCommentDate = Get<DateTime>(reader, "last");
                    // count(*) yields a 64-bit number, and Get converts it to int through
                    // Convert.ChangeType.
                    statistics.Count = Get<int>(reader, "count");
                    return statistics;
                }, LanguageID);
        }

        /// <summary>Accepts, unaccepts, hides and unhides the product's comments of the comma-separated ID lists.</summary>
        public bool UpdateCommentsState(int productID, string acceptList, string unacceptList, string hideList, string unhideList)
        {
            // The four updates run in this order, so an ID in both the accept and unaccept lists
            // ends unaccepted, and one in both hide and unhide ends unhidden. An empty or null
            // list parses to an empty array, which matches no row. Only comments of the given
            // product change.
            Execute("UPDATE comments SET accepted = true WHERE product_id = @p0 AND comment_id = ANY(@p1); " +
                "UPDATE comments SET accepted = false WHERE product_id = @p0 AND comment_id = ANY(@p2); " +
                "UPDATE comments SET hidden = true WHERE product_id = @p0 AND comment_id = ANY(@p3); " +
                "UPDATE comments SET hidden = false WHERE product_id = @p0 AND comment_id = ANY(@p4)",
                productID, IDs(acceptList), IDs(unacceptList), IDs(hideList), IDs(unhideList));
            return true;
        }
    }
}
