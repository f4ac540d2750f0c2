/*
 * Keeps a product's videos in the videos table. ReadVideo maps a row for both queries, SaveVideo
 * inserts or updates by VideoID, and the two deletes remove one video or all of a product's
 * videos. Directory is never read or written here, so it stays null on loaded videos.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class VideoDAO : DAOBase
    {
        private static VideoInfo ReadVideo(NpgsqlDataReader reader)
        {
            VideoInfo video = new VideoInfo();
            video.VideoID = Get<int>(reader, "video_id");
            video.ProductID = Get<int>(reader, "product_id");
            video.FileName = Get<string>(reader, "file_name");
            video.Description = Get<string>(reader, "description");
            return video;
        }

        public List<VideoInfo> GetVideos(int ProductID)
        {
            return Query<VideoInfo>("SELECT * FROM videos WHERE product_id = @p0 ORDER BY video_id", ReadVideo, ProductID);
        }

        /// <summary>Adds the video (VideoID 0) or changes it.</summary>
        public bool SaveVideo(VideoInfo v)
        {
            // A VideoID of 5 updates row 5 and gives false if that row is gone. A VideoID of 0
            // inserts a row and stores the returned video_id in v.
            if (v.VideoID > 0)
                return Execute("UPDATE videos SET product_id = @p1, file_name = @p2, description = @p3 WHERE video_id = @p0", v.VideoID, v.ProductID, v.FileName, v.Description) > 0;
            v.VideoID = (int)Scalar("INSERT INTO videos (product_id, file_name, description) VALUES (@p0, @p1, @p2) RETURNING video_id", v.ProductID, v.FileName, v.Description);
            return true;
        }

        public VideoInfo GetVideo(int VideoID)
        {
            return QueryOne<VideoInfo>("SELECT * FROM videos WHERE video_id = @p0", ReadVideo, VideoID);
        }

        public bool DeleteVideo(int VideoID)
        {
            return Execute("DELETE FROM videos WHERE video_id = @p0", VideoID) > 0;
        }

        public bool DeleteVideoFromDataBase(int ProductID)
        {
            // Gives true even when the product had no videos.
            Execute("DELETE FROM videos WHERE product_id = @p0", ProductID);
            return true;
        }
    }
}
