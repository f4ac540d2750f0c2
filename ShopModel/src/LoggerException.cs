/*
 * Exception type that carries only a message, handed to the base Exception.
 */
using System;

namespace ShopModel
{
    public class LoggerException : Exception
    {
        public LoggerException(string message) : base(message) { }
    }
}
