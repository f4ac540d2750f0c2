using System;
using ShopModel;

namespace ShopDAO
{
    public class ErrorDAO : DAOBase
    {
        /// <summary>
        /// Keeps the error in the errors table. Throws LoggerException when the error can't be logged.
        /// </summary>
        public void LogError(Exception ex)
        {
            try
            {
                // ex.ToString() keeps the stack trace and any inner exceptions. A null Source is
                // stored as NULL.
                Execute("INSERT INTO errors (type, message, source, stack_trace) VALUES (@p0, @p1, @p2, @p3)",
                    ex.GetType().FullName, ex.Message, ex.Source, ex.ToString());
            }
            catch (Exception logException)
            {
                // Only the two messages are kept; neither exception is attached as the inner one.
                throw new LoggerException("Error could not be logged: " + logException.Message + " (logged error: " + ex.Message + ")");
            }
        }
    }
}
