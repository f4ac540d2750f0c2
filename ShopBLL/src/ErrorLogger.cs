/*
 * Forwards each logged exception to one shared ErrorDAO instance, which the static constructor
 * creates once.
 */
using System;
using ShopModel;
using ShopDAO;

namespace ShopBLL
{
    public static class ErrorLogger
    {
        static ErrorDAO errorDAO;

        static ErrorLogger()
        {
            errorDAO = new ErrorDAO();
        }

        public static void LogError(Exception ex)
        {
            errorDAO.LogError(ex);
        }
    }
}
