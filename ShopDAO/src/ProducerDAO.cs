/*
 * Keeps producers, whose names are per-language texts, together with counts of their products.
 * ProducerSelect computes each producer's product count in SQL with a subquery, and the language
 * ID is passed first so it binds to @p0. GetProducersWithCategories builds on GetProducers and
 * asks CategoryDAO for each category it finds.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class ProducerDAO : DAOBase
    {
        private static readonly string ProducerSelect = "SELECT p.producer_id, " + Text("producer", "p.producer_id", "name") + " AS name, " +
            "(SELECT count(*) FROM products WHERE producer_id = p.producer_id) AS products_count FROM producers p ";

        private static Producer ReadProducer(NpgsqlDataReader reader)
        {
            Producer producer = new Producer();
            producer.IDproducer = Get<int>(reader, "producer_id");
            producer.Name = Get<string>(reader, "name");
            producer.ProductsCount = Get<int>(reader, "products_count");
            return producer;
        }

        public List<Producer> GetProducers(bool GetProductsCount, int? LanguageID)
        {
            // Rows are ordered by the localized name alias, so the order follows the chosen
            // language.
            List<Producer> producers = Query<Producer>(ProducerSelect + "ORDER BY name", ReadProducer, LanguageID);
            // The query computes the count in every case; when the count is not wanted it is
            // simply reset to 0 here.
            if (!GetProductsCount)
                foreach (Producer producer in producers) producer.ProductsCount = 0;
            return producers;
        }

        /// <summary>The producers, each with the categories its products are in.</summary>
        public List<Producer> GetProducersWithCategories(int? LanguageID)
        {
            List<Producer> producers = GetProducers(true, LanguageID);
            CategoryDAO categoryDao = new CategoryDAO();
            // Runs one query per producer for its distinct category IDs and one category lookup
            // per ID found.
            foreach (Producer producer in producers)
                foreach (int categoryId in Query<int>("SELECT DISTINCT category_id FROM products WHERE producer_id = @p0 ORDER BY category_id", ReadInt, producer.IDproducer))
                    producer.Categories.Add(categoryDao.GetCategoryByID(categoryId, LanguageID));
            return producers;
        }

        /// <summary>Saves the producer's name; a producer whose ID is not in the database yet is added. Returns its ID.</summary>
        public int SaveProducer(int IDproducer, string Name, int LanguageID)
        {
            // Any ID with no row, 0 included, is replaced by a newly generated one. For example,
            // passing 57 when no producer 57 exists returns the new ID, not 57.
            if (Scalar("SELECT 1 FROM producers WHERE producer_id = @p0", IDproducer) == null)
                IDproducer = (int)Scalar("INSERT INTO producers DEFAULT VALUES RETURNING producer_id");
            SaveText("producer", IDproducer, "name", LanguageID, Name);
            return IDproducer;
        }

        public bool DeleteProducer(int ID)
        {
            // A producer that still has products is not deleted. Its name texts are then kept too,
            // since the second statement removes them only once the producer row is gone.
            return Execute("DELETE FROM producers WHERE producer_id = @p0 AND NOT EXISTS (SELECT 1 FROM products WHERE producer_id = @p0); " +
                "DELETE FROM texts WHERE entity = 'producer' AND entity_id = @p0 AND NOT EXISTS (SELECT 1 FROM producers WHERE producer_id = @p0)", ID) > 0;
        }

        public bool CheckIfProducerProductExist(int ProducerId)
        {
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM products WHERE producer_id = @p0)", ProducerId);
        }

        /// <summary>The producers of the products in the category and its subcategories.</summary>
        public List<Producer> GetProducersByCategory(int _categoryId, int? LanguageID)
        {
            return Query<Producer>(ProducerSelect + "WHERE p.producer_id IN (SELECT producer_id FROM products WHERE category_id IN (SELECT category_id FROM category_subtree(@p1))) ORDER BY name",
                ReadProducer, LanguageID, _categoryId);
        }
    }
}
