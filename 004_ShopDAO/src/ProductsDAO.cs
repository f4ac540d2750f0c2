using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class ProductsDAO : DAOBase
    {
        public List<int> GetBestsellersIDs(int amount)
        {
            throw new NotImplementedException();
        }

        public Products GetProduct(int ProductID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Products> GetProducts(int? CategoryID, int? ProducerID, bool? Visible, bool? IsActive, bool? Promoted, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public int SaveProduct(Products product, int? LanguageID, out SaveProductStatus status)
        {
            throw new NotImplementedException();
        }

        public bool DeleteProduct(int ID)
        {
            throw new NotImplementedException();
        }

        public List<Products> GetProductsForCeneo()
        {
            throw new NotImplementedException();
        }

        public List<Products> GetProductsForNokaut()
        {
            throw new NotImplementedException();
        }

        public List<Products> GetProductsForRadar()
        {
            throw new NotImplementedException();
        }

        public PriceChange GetProductPriceChanges(int _ProductID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<Products> SearchProducts(ProductSearchCriteria criteria, bool OnlyVisible, SortMethod sort, ref int pageNumber, int pageSize, out int productCount, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public string GetProductNameById(int productId, int? languageID)
        {
            throw new NotImplementedException();
        }

        public List<Products> GetCrossSoldProducts(int ProductId, int? LanguageId)
        {
            throw new NotImplementedException();
        }

        public List<Products> RelatedGetProducts(int RelatedID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool RelatedRemoveProduct(int ProductID, int RelatedProductID)
        {
            throw new NotImplementedException();
        }

        public bool RelatedAddProduct(int ProductID, int RelatedProductID)
        {
            throw new NotImplementedException();
        }

        public List<Products> BundleGetProducts(int BundleID, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool BundleRemoveProduct(int BundleID, int ProductID)
        {
            throw new NotImplementedException();
        }

        public bool BundleAddProduct(int BundleID, int ProductID)
        {
            throw new NotImplementedException();
        }
    }
}
