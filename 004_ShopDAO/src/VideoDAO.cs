using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class VideoDAO : DAOBase
    {
        public List<VideoInfo> GetVideos(int ProductID)
        {
            throw new NotImplementedException();
        }

        public bool SaveVideo(VideoInfo v)
        {
            throw new NotImplementedException();
        }

        public VideoInfo GetVideo(int VideoID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteVideo(int VideoID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteVideoFromDataBase(int ProductID)
        {
            throw new NotImplementedException();
        }
    }
}
