/*
 * Defines an exception type that adds no members and passes its message and inner exception
 * straight to Exception.
 */
using System;

namespace SoldaRex
{
    public class BusinessException : Exception
    {
        public BusinessException() : base()
        { }

        public BusinessException(string message) : base(message)
        { }

        public BusinessException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
