using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class PropertyDAO : DAOBase
    {
        public List<ProductPropertyDetail> GetProductProperty(int ProductID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductPropertyDetail> GetSearchCriteria(int categoryId, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<ProductPropertyDetail> GetAllProperties(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public ProductPropertyDetail PropertyById(int PropertyID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool AddDictionaryValue(List<string> values, int dictionaryId, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool UpdateDictionaryValue(List<DictionaryValue> list, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool RemoveDictionaryValues(List<int> idList, out List<int> cantRemove)
        {
            throw new NotImplementedException();
        }

        public bool UpdateProperty(ProductPropertyDetail item, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<int> CategoryBelongProperty(int propertyId)
        {
            throw new NotImplementedException();
        }

        public bool AddPropertyToCategories(int propertyId, List<int> categoryList)
        {
            throw new NotImplementedException();
        }

        public bool RemovePropertyFromCategories(int propertyId, List<int> categoryList)
        {
            throw new NotImplementedException();
        }

        public int AddProperty(ProductPropertyDetail property, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool RemoveProperty(int propertyId)
        {
            throw new NotImplementedException();
        }

        public List<ProductPropertyDetail> PropertyByCategory(int categoryId, int? LanguageID)
        {
            throw new NotImplementedException();
        }
    }
}
