using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class CommentDAO : DAOBase
    {
        public List<Comment> GetCommentForProduct(int productId, bool hidden)
        {
            throw new NotImplementedException();
        }

        public bool AddCommentToProduct(Comment comment, int productId)
        {
            throw new NotImplementedException();
        }

        public decimal GetAvgRateForProduct(int _ProductID)
        {
            throw new NotImplementedException();
        }

        public List<CommentStatistics> GetProductsSortedByCommentsDate(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool UpdateCommentsState(int productID, string acceptList, string unacceptList, string hideList, string unhideList)
        {
            throw new NotImplementedException();
        }
    }
}
