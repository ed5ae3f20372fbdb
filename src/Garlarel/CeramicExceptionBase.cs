/*
 * Shared base exception for this namespace, with constructors for a message alone or a message
 * with an inner exception.
 */
using System;

namespace Garlarel
{
    public class CeramicExceptionBase : Exception
    {
        public CeramicExceptionBase(string message) : base(message) { }
        
        public CeramicExceptionBase(string message, Exception innerException) : base(message, innerException)  { }
    }
}
