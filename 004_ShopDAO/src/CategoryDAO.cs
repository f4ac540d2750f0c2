using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class CategoryDAO : DAOBase
    {
        public Category GetChildernTreeCategories(int categoryID, bool IsActive, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public Category GetCategoryByID(int ID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Category> GetCategories(bool active, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<int> GetSubcategoriesIDs(int CategoryID)
        {
            throw new NotImplementedException();
        }

        public List<Category> GetChildCategories(int parentCategoryID, bool active, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveCategory(Category category, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool DeleteCategory(int ID, bool DeleteChildren)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfCategoryProductsExist(int CategoryId)
        {
            throw new NotImplementedException();
        }

        public bool CheckIfProductsExistInSubcategories(int CategoryId)
        {
            throw new NotImplementedException();
        }

        public List<int> GetLeafCategories()
        {
            throw new NotImplementedException();
        }

        public List<int> GetCategoryAncestorIDs(int CategoryID)
        {
            throw new NotImplementedException();
        }

        public List<Comparer> GetComparersCategoryList(string comparerName)
        {
            throw new NotImplementedException();
        }

        public void SaveComparersCategoryList(string comparerName, List<Comparer> comparersList, List<Comparer> oldComparers)
        {
            throw new NotImplementedException();
        }
    }
}
