/*
 * Manages product properties: the per-language names of properties and dictionary values, the
 * values products hold, and the links between properties and categories. Queries built on
 * PropertySelect pass the language ID first, as @p0, with one argument after it as @p1.
 * QueryProperties reads properties and fills each with its whole dictionary. GetSearchCriteria
 * then swaps those lists for the values actually in use.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class PropertyDAO : DAOBase
    {
        private static readonly string PropertySelect = "SELECT property_id, type, unit, " + Text("property", "property_id", "name") + " AS name FROM properties ";

        private static ProductPropertyDetail ReadProperty(NpgsqlDataReader reader)
        {
            ProductPropertyDetail property = new ProductPropertyDetail();
            property.PropertyID = Get<int>(reader, "property_id");
            // The type column holds the enum's integer value; saving writes (int)Type back.
            property.Type = (PropertyType)Get<int>(reader, "type");
            property.Unit = Get<string>(reader, "unit");
            property.Name = Get<string>(reader, "name");
            return property;
        }

        private static DictionaryValue ReadValue(NpgsqlDataReader reader)
        {
            return new DictionaryValue(Get<int>(reader, "value_id"), Get<string>(reader, "value"));
        }

        /// <summary>Reads the properties and fills each with the values of its dictionary.</summary>
        private List<ProductPropertyDetail> QueryProperties(string condition, int? LanguageID, object argument)
        {
            // condition must refer to the single argument as @p1. Each property then costs one
            // more query for its dictionary.
            List<ProductPropertyDetail> properties = Query<ProductPropertyDetail>(PropertySelect + condition, ReadProperty, LanguageID, argument);
            foreach (ProductPropertyDetail property in properties)
                property.Values = Query<DictionaryValue>("SELECT value_id, " + Text("dictionary_value", "value_id", "value") +
                    " AS value FROM dictionary_values WHERE property_id = @p1 ORDER BY value_id", ReadValue, LanguageID, property.PropertyID);
            return properties;
        }

        /// <summary>The properties the product has, with its value (text or number) or its dictionary values.</summary>
        public List<ProductPropertyDetail> GetProductProperty(int ProductID, int? LanguageID)
        {
            List<ProductPropertyDetail> properties = Query<ProductPropertyDetail>(PropertySelect + "WHERE property_id IN (SELECT property_id FROM product_property_values WHERE product_id = @p1) ORDER BY name",
                ReadProperty, LanguageID, ProductID);
            foreach (ProductPropertyDetail property in properties)
            {
                // A product's free value and its dictionary values sit in separate rows of
                // product_property_values, one with value set and the others with value_id set, so
                // both are read per property.
                property.Value = (string)Scalar("SELECT value FROM product_property_values WHERE product_id = @p0 AND property_id = @p1 AND value IS NOT NULL", ProductID, property.PropertyID);
                property.Values = Query<DictionaryValue>("SELECT value_id, " + Text("dictionary_value", "value_id", "value") + " AS value FROM product_property_values " +
                    "WHERE product_id = @p1 AND property_id = @p2 AND value_id IS NOT NULL ORDER BY value_id", ReadValue, LanguageID, ProductID, property.PropertyID);
            }
            return properties;
        }

        /// <summary>The properties of the products in the category and its subcategories, each with the values those products have.</summary>
        public List<ProductPropertyDetail> GetSearchCriteria(int categoryId, int? LanguageID)
        {
            List<ProductPropertyDetail> criteria = QueryProperties("WHERE property_id IN (SELECT v.property_id FROM product_property_values v JOIN products p ON p.product_id = v.product_id " +
                "WHERE p.category_id IN (SELECT category_id FROM category_subtree(@p1))) ORDER BY name", LanguageID, categoryId);
            // Replaces the full dictionary set by QueryProperties with the distinct values the
            // products of the subtree actually hold. A free-text value comes back with ID 0 and
            // its own text. For example, dictionary values 3 and 4 of which only 3 is used give
            // just 3, and a free value '42' gives (0, '42').
            foreach (ProductPropertyDetail property in criteria)
                property.Values = Query<DictionaryValue>("SELECT DISTINCT COALESCE(v.value_id, 0) AS value_id, COALESCE(" + Text("dictionary_value", "v.value_id", "value") + ", v.value) AS value " +
                    "FROM product_property_values v JOIN products p ON p.product_id = v.product_id " +
                    "WHERE v.property_id = @p1 AND p.category_id IN (SELECT category_id FROM category_subtree(@p2)) ORDER BY value",
                    ReadValue, LanguageID, property.PropertyID, categoryId);
            return criteria;
        }

        public List<ProductPropertyDetail> GetAllProperties(int? LanguageID)
        {
            // @p1 is bound to true, so the condition lets every property through while
            // QueryProperties still gets its argument.
            return QueryProperties("WHERE @p1 ORDER BY name", LanguageID, true);
        }

        public ProductPropertyDetail PropertyById(int PropertyID, int? LanguageID)
        {
            List<ProductPropertyDetail> properties = QueryProperties("WHERE property_id = @p1", LanguageID, PropertyID);
            // An unknown ID gives an empty list and therefore null.
            return properties.Count > 0 ? properties[0] : null;
        }

        /// <summary>Adds the values to the dictionary of the property dictionaryId.</summary>
        public bool AddDictionaryValue(List<string> values, int dictionaryId, int? LanguageID)
        {
            // One dictionary row is inserted per string, and its text is saved under the generated
            // value_id. dictionaryId is the property the values belong to.
            foreach (string value in values)
                SaveText("dictionary_value", (int)Scalar("INSERT INTO dictionary_values (property_id) VALUES (@p0) RETURNING value_id", dictionaryId), "value", LanguageID, value);
            return true;
        }

        public bool UpdateDictionaryValue(List<DictionaryValue> list, int? LanguageID)
        {
            foreach (DictionaryValue value in list)
                SaveText("dictionary_value", value.ID, "value", LanguageID, value.Value);
            return true;
        }

        /// <summary>Removes the dictionary values that no product has; the others come back in cantRemove.</summary>
        public bool RemoveDictionaryValues(List<int> idList, out List<int> cantRemove)
        {
            int[] ids = idList.ToArray();
            // IDs still held by any product are collected first and left out of the delete.
            cantRemove = Query<int>("SELECT DISTINCT value_id FROM product_property_values WHERE value_id = ANY(@p0) ORDER BY value_id", ReadInt, ids);
            // "<> ALL" over an empty array is true, so with no IDs in use every requested value is
            // deleted. The text delete then removes the dictionary_value texts of any value no
            // longer present, not only of these IDs.
            Execute("DELETE FROM dictionary_values WHERE value_id = ANY(@p0) AND value_id <> ALL(@p1); " +
                "DELETE FROM texts WHERE entity = 'dictionary_value' AND entity_id NOT IN (SELECT value_id FROM dictionary_values)", ids, cantRemove.ToArray());
            // True only when every requested value was removable. For example, IDs 3, 4 and 5 with
            // 4 in use delete 3 and 5, return cantRemove [4] and give false.
            return cantRemove.Count == 0;
        }

        public bool UpdateProperty(ProductPropertyDetail item, int? LanguageID)
        {
            // No matching row returns false before the name text is written.
            if (Execute("UPDATE properties SET type = @p1, unit = @p2 WHERE property_id = @p0", item.PropertyID, (int)item.Type, item.Unit) == 0) return false;
            SaveText("property", item.PropertyID, "name", LanguageID, item.Name);
            return true;
        }

        public List<int> CategoryBelongProperty(int propertyId)
        {
            return Query<int>("SELECT category_id FROM category_properties WHERE property_id = @p0 ORDER BY category_id", ReadInt, propertyId);
        }

        public bool AddPropertyToCategories(int propertyId, List<int> categoryList)
        {
            // unnest pairs the property with each category ID, and pairs already present are
            // skipped instead of failing.
            Execute("INSERT INTO category_properties (property_id, category_id) SELECT @p0, unnest(@p1) ON CONFLICT DO NOTHING", propertyId, categoryList.ToArray());
            return true;
        }

        public bool RemovePropertyFromCategories(int propertyId, List<int> categoryList)
        {
            Execute("DELETE FROM category_properties WHERE property_id = @p0 AND category_id = ANY(@p1)", propertyId, categoryList.ToArray());
            return true;
        }

        /// <summary>Adds the property; returns its ID.</summary>
        public int AddProperty(ProductPropertyDetail property, int? LanguageID)
        {
            // The generated ID is set on the property before its name text is saved under it.
            property.PropertyID = (int)Scalar("INSERT INTO properties (type, unit) VALUES (@p0, @p1) RETURNING property_id", (int)property.Type, property.Unit);
            SaveText("property", property.PropertyID, "name", LanguageID, property.Name);
            return property.PropertyID;
        }

        public bool RemoveProperty(int propertyId)
        {
            // The name texts under entity 'property' are removed with the row.
            return Execute("DELETE FROM properties WHERE property_id = @p0; DELETE FROM texts WHERE entity = 'property' AND entity_id = @p0", propertyId) > 0;
        }

        /// <summary>The properties given to the category.</summary>
        public List<ProductPropertyDetail> PropertyByCategory(int categoryId, int? LanguageID)
        {
            return QueryProperties("WHERE property_id IN (SELECT property_id FROM category_properties WHERE category_id = @p1) ORDER BY name", LanguageID, categoryId);
        }
    }
}
