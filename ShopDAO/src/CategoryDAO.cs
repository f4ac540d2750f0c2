/*
 * Reads and writes product categories, a tree held as parent_id links, with names stored per
 * language through shop_text and SaveText rather than in the categories table. Reads go through
 * CategorySelect, and single-statement subtree and ancestor queries work in SQL. The tree method
 * instead builds the whole hierarchy in memory from one flat list. Comparer mappings, pairs of
 * category and comparer category under a comparer name, are kept in a separate table.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using ShopModel;

namespace ShopDAO
{
    public class CategoryDAO : DAOBase
    {
        private static readonly string CategorySelect = "SELECT category_id, parent_id, is_active, " + Text("category", "category_id", "name") + " AS name FROM categories ";

        private static Category ReadCategory(NpgsqlDataReader reader)
        {
            Category category = new Category();
            category.IDcategory = Get<int>(reader, "category_id");
            category.ParentID = Get<int?>(reader, "parent_id");
            category.IsActive = Get<bool>(reader, "is_active");
            category.Name = Get<string>(reader, "name");
            return category;
        }

        /// <summary>
        /// The category with its children filled all the way down; for an ID that no category has (0),
        /// a category that holds the top-level categories.
        /// </summary>
        public Category GetChildernTreeCategories(int categoryID, bool IsActive, int? LanguageID)
        {
            // With IsActive true only active categories are loaded, otherwise all of them.
            List<Category> categories = GetCategories(IsActive, LanguageID);
            Dictionary<int, Category> byId = new Dictionary<int, Category>();
            foreach (Category category in categories)
                byId[category.IDcategory] = category;

            // This root exists only to hold the parentless categories when no loaded category has
            // categoryID.
            Category root = new Category();
            root.IDcategory = categoryID;
            foreach (Category category in categories)
            {
                Category parent;
                // A category whose parent is not in the loaded list, e.g. an inactive parent left
                // out, is attached nowhere and so drops out of the tree along with its
                // descendants.
                if (category.ParentID.HasValue && byId.TryGetValue(category.ParentID.Value, out parent))
                    parent.Children.Add(category);
                else if (!category.ParentID.HasValue)
                    root.Children.Add(category);
            }
            // A found category already carries its full subtree. Otherwise 0 or a negative ID
            // gives the synthetic root, and a positive unknown ID gives null.
            if (byId.ContainsKey(categoryID)) return byId[categoryID];
            return categoryID > 0 ? null : root;
        }

        public Category GetCategoryByID(int ID, int? LanguageID)
        {
            return QueryOne<Category>(CategorySelect + "WHERE category_id = @p1", ReadCategory, LanguageID, ID);
        }

        public List<Category> GetCategories(bool active, int? LanguageID)
        {
            // With active false the condition is true for every row, so inactive categories come
            // back too.
            return Query<Category>(CategorySelect + "WHERE is_active OR NOT @p1 ORDER BY name", ReadCategory, LanguageID, active);
        }

        /// <summary>IDs of all categories below the category.</summary>
        public List<int> GetSubcategoriesIDs(int CategoryID)
        {
            // The category itself is left out of the subtree rows, so only descendants remain.
            return Query<int>("SELECT category_id FROM category_subtree(@p0) WHERE category_id <> @p0 ORDER BY category_id", ReadInt, CategoryID);
        }

        public List<Category> GetChildCategories(int parentCategoryID, bool active, int? LanguageID)
        {
            return Query<Category>(CategorySelect + "WHERE parent_id = @p1 AND (is_active OR NOT @p2) ORDER BY name",
                ReadCategory, LanguageID, parentCategoryID, active);
        }

        /// <summary>Saves a new category (IDcategory 0) or changes one; returns its ID.</summary>
        public int SaveCategory(Category category, int? LanguageID)
        {
            // A positive ID updates the existing row; otherwise the database generates the ID on
            // insert, and it is written back into the passed object.
            if (category.IDcategory > 0)
                Execute("UPDATE categories SET parent_id = @p1, is_active = @p2 WHERE category_id = @p0",
                    category.IDcategory, category.ParentID, category.IsActive);
            else
                category.IDcategory = (int)Scalar("INSERT INTO categories (parent_id, is_active) VALUES (@p0, @p1) RETURNING category_id",
                    category.ParentID, category.IsActive);
            // The name is saved after the row exists in both branches, because it is stored by
            // category ID in the text store.
            SaveText("category", category.IDcategory, "name", LanguageID, category.Name);
            return category.IDcategory;
        }

        /// <summary>Deletes the category; one with child categories only when DeleteChildren (they go with it).</summary>
        public bool DeleteCategory(int ID, bool DeleteChildren)
        {
            // The row is deleted only when DeleteChildren is set or it has no child categories,
            // and only when no product sits in it or anywhere in its subtree. The second statement
            // then removes category texts whose category no longer exists.
            return Execute("DELETE FROM categories WHERE category_id = @p0 AND (@p1 OR NOT EXISTS (SELECT 1 FROM categories WHERE parent_id = @p0)) " +
                "AND NOT EXISTS (SELECT 1 FROM products WHERE category_id IN (SELECT category_id FROM category_subtree(@p0))); " +
                "DELETE FROM texts WHERE entity = 'category' AND entity_id NOT IN (SELECT category_id FROM categories)", ID, DeleteChildren) > 0;
        }

        public bool CheckIfCategoryProductsExist(int CategoryId)
        {
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM products WHERE category_id = @p0)", CategoryId);
        }

        public bool CheckIfProductsExistInSubcategories(int CategoryId)
        {
            // Unlike CheckIfCategoryProductsExist, products placed directly in the category itself
            // do not count here.
            return (bool)Scalar("SELECT EXISTS (SELECT 1 FROM products WHERE category_id IN (SELECT category_id FROM category_subtree(@p0)) AND category_id <> @p0)", CategoryId);
        }

        /// <summary>IDs of the categories that have no child categories.</summary>
        public List<int> GetLeafCategories()
        {
            return Query<int>("SELECT category_id FROM categories c WHERE NOT EXISTS (SELECT 1 FROM categories WHERE parent_id = c.category_id) ORDER BY category_id", ReadInt);
        }

        /// <summary>The category's ID and the IDs of its ancestors, from the category up.</summary>
        public List<int> GetCategoryAncestorIDs(int CategoryID)
        {
            // The recursion starts at level 0 on the category and adds 1 for each parent followed.
            // If 7 has parent 3 and 3 has no parent, the result is [7, 3]; an unknown ID gives an
            // empty list.
            return Query<int>("WITH RECURSIVE up AS (SELECT category_id, parent_id, 0 AS level FROM categories WHERE category_id = @p0 " +
                "UNION ALL SELECT c.category_id, c.parent_id, up.level + 1 FROM categories c JOIN up ON c.category_id = up.parent_id) " +
                "SELECT category_id FROM up ORDER BY level", ReadInt, CategoryID);
        }

        public List<Comparer> GetComparersCategoryList(string comparerName)
        {
            return Query<Comparer>("SELECT category_id, comparer_category FROM comparer_categories WHERE comparer_name = @p0 ORDER BY category_id",
                delegate(NpgsqlDataReader reader)
                {
                    Comparer comparer = new Comparer();
                    comparer.CategoryID = reader.GetInt32(0);
                    comparer.ComparerCategory = reader.GetString(1);
                    return comparer;
                }, comparerName);
        }

        /// <summary>Replaces the comparer's categories of the old list with those of the new list.</summary>
        public void SaveComparersCategoryList(string comparerName, List<Comparer> comparersList, List<Comparer> oldComparers)
        {
            // Rows are removed only for categories named in the old list, so rows for other
            // categories stay. Example: old {1, 2} and new {2, 3} deletes 1 and 2, then writes 2
            // and 3.
            foreach (Comparer comparer in oldComparers)
                Execute("DELETE FROM comparer_categories WHERE comparer_name = @p0 AND category_id = @p1", comparerName, comparer.CategoryID);
            foreach (Comparer comparer in comparersList)
                Execute("INSERT INTO comparer_categories (comparer_name, category_id, comparer_category) VALUES (@p0, @p1, @p2) " +
                    "ON CONFLICT (comparer_name, category_id) DO UPDATE SET comparer_category = EXCLUDED.comparer_category",
                    comparerName, comparer.CategoryID, comparer.ComparerCategory);
        }
    }
}
