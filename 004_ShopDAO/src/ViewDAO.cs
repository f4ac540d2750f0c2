using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class ViewDAO : DAOBase
    {
        public View GetViewByID(int ViewID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveView(View ViewToSave, int LaguageID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteView(int ViewID)
        {
            throw new NotImplementedException();
        }

        public List<View> GetViews(int? LanguageID)
        {
            throw new NotImplementedException();
        }
    }
}
