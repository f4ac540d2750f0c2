using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PictureDAO : DAOBase
    {
        public PictureInfo MainPictureForProduct(int ProductID)
        {
            throw new NotImplementedException();
        }

        public List<PictureInfo> GetPictures(int ProductID)
        {
            throw new NotImplementedException();
        }

        public bool SavePicture(PictureInfo p)
        {
            throw new NotImplementedException();
        }

        public PictureInfo GetPicture(int PictureID)
        {
            throw new NotImplementedException();
        }

        public bool RemovePicture(int PictureID)
        {
            throw new NotImplementedException();
        }

        public bool DeletePicturesFromDataBase(int ProductID)
        {
            throw new NotImplementedException();
        }

        public bool SetAsMainPicture(int PictureID)
        {
            throw new NotImplementedException();
        }
    }
}
