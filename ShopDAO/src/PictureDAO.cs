/*
 * Stores product pictures, where one row holds both the picture's name and its miniature's name.
 * ReadPicture splits such a row into a PictureInfo with a nested Miniature that shares its IDs.
 * SavePicture writes the row and then, when asked, calls SetAsMainPicture, which rewrites the main
 * flag for all pictures of the product.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class PictureDAO : DAOBase
    {
        private static PictureInfo ReadPicture(NpgsqlDataReader reader)
        {
            PictureInfo picture = new PictureInfo();
            picture.PictureId = Get<int>(reader, "picture_id");
            picture.ProductId = Get<int>(reader, "product_id");
            picture.Name = Get<string>(reader, "name");
            picture.IsMain = Get<bool>(reader, "is_main");
            // The miniature carries the same picture and product IDs as its parent; only its name
            // comes from miniature_name.
            picture.Miniature = new PictureInfo();
            picture.Miniature.PictureId = picture.PictureId;
            picture.Miniature.ProductId = picture.ProductId;
            picture.Miniature.Name = Get<string>(reader, "miniature_name");
            return picture;
        }

        /// <summary>The product's main picture, or null.</summary>
        public PictureInfo MainPictureForProduct(int ProductID)
        {
            return QueryOne<PictureInfo>("SELECT * FROM pictures WHERE product_id = @p0 AND is_main", ReadPicture, ProductID);
        }

        public List<PictureInfo> GetPictures(int ProductID)
        {
            return Query<PictureInfo>("SELECT * FROM pictures WHERE product_id = @p0 ORDER BY picture_id", ReadPicture, ProductID);
        }

        /// <summary>Adds the picture (PictureId 0) or changes it; a product's first picture becomes its main one.</summary>
        public bool SavePicture(PictureInfo p)
        {
            string miniature = p.Miniature != null ? p.Miniature.Name : null;
            // An update leaves is_main untouched; the flag changes only through SetAsMainPicture.
            if (p.PictureId > 0)
                Execute("UPDATE pictures SET product_id = @p1, name = @p2, miniature_name = @p3 WHERE picture_id = @p0", p.PictureId, p.ProductId, p.Name, miniature);
            else
                p.PictureId = (int)Scalar("INSERT INTO pictures (product_id, name, miniature_name, is_main) " +
                    "VALUES (@p0, @p1, @p2, NOT EXISTS (SELECT 1 FROM pictures WHERE product_id = @p0 AND is_main)) RETURNING picture_id", p.ProductId, p.Name, miniature);
            // With IsMain false the stored flag stays as it is, so a product's first picture still
            // becomes main through the insert above.
            return p.IsMain ? SetAsMainPicture(p.PictureId) : true;
        }

        public PictureInfo GetPicture(int PictureID)
        {
            return QueryOne<PictureInfo>("SELECT * FROM pictures WHERE picture_id = @p0", ReadPicture, PictureID);
        }

        public bool RemovePicture(int PictureID)
        {
            return Execute("DELETE FROM pictures WHERE picture_id = @p0", PictureID) > 0;
        }

        public bool DeletePicturesFromDataBase(int ProductID)
        {
            Execute("DELETE FROM pictures WHERE product_id = @p0", ProductID);
            return true;
        }

        /// <summary>Makes the picture its product's only main picture.</summary>
        public bool SetAsMainPicture(int PictureID)
        {
            // Sets is_main to true for this picture and to false for every other picture of its
            // product. For example, with pictures 4, 7 and 9, passing 7 leaves only 7 as main. An
            // unknown ID finds no product, updates nothing and returns false.
            return Execute("UPDATE pictures SET is_main = (picture_id = @p0) WHERE product_id = (SELECT product_id FROM pictures WHERE picture_id = @p0)", PictureID) > 0;
        }
    }
}
