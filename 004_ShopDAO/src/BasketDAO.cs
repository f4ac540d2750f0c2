using System;
using System.Collections.Generic;
using ShopModel;

namespace ShopDAO
{
    public class BasketDAO : DAOBase
    {
        public BasketItem AddToBasket(string basketId, int productId, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public BasketItem UpdateBasketItem(string basketId, int productId, int amount, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public BasketItem RemoveFromBasket(string basketId, int productId, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<BasketItem> GetBasketItems(string basketId, int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public List<BasketItem> GetAllBasketsItems(int? LanguageID)
        {
            throw new NotImplementedException();
        }

        public bool ClearBasket(string basketId)
        {
            throw new NotImplementedException();
        }

        public bool ClearAllBaskets()
        {
            throw new NotImplementedException();
        }
    }
}
