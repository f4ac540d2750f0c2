/*
 * A single shared instance that hands every basket operation to one BasketDAO and adds no logic of
 * its own. Callers get it through Instance, which builds it on first use. Reads and changes for
 * one basket are keyed by a string basket id and an optional language id. GetAllBasketsItems and
 * ClearAllBaskets act on every basket at once.
 */
using System.Collections.Generic;
using ShopModel;

namespace ShopBLL
{
    public class BasketManager
    {
        private ShopDAO.BasketDAO basketDao;

        private static BasketManager _Instance;
        private BasketManager()
        {
            this.basketDao = new ShopDAO.BasketDAO();
        }

        public static BasketManager Instance
        {
            get
            {
                // The lock on the type object makes first-time creation one thread at a time, so
                // two concurrent requests cannot each build an instance. Every read of Instance
                // takes this lock, not only the first.
                lock (typeof(BasketManager))
                    if (_Instance == null)
                        _Instance = new BasketManager();

                return _Instance;
            }
        }

        public BasketItem AddToBasket(string basketId, int productId, int? LanguageID)
        {
            return basketDao.AddToBasket(basketId, productId, LanguageID);
        }

        public BasketItem UpdateBasketItem(string basketId, int productId, int amount, int? LanguageID)
        {
            return basketDao.UpdateBasketItem(basketId, productId, amount, LanguageID);
        }

        public BasketItem RemoveFromBasket(string basketId, int productId, int? LanguageID)
        {
            return basketDao.RemoveFromBasket(basketId, productId, LanguageID);
        }

        public List<BasketItem> GetBasket(string basketId, int? LanguageID)
        {
            return basketDao.GetBasketItems(basketId, LanguageID);
        }

        public List<BasketItem> GetAllBasketsItems(int? LanguageID)
        {
            return basketDao.GetAllBasketsItems(LanguageID);
        }

        public bool ClearBasket(string basketId)
        {
            return basketDao.ClearBasket(basketId);
        }

        public bool ClearAllBaskets()
        {
            return basketDao.ClearAllBaskets();
        }
    }
}
