/*
 * Network error type built on the shared base exception, with message and inner-exception
 * constructors.
 */
using System;

namespace Garlarel
{
    public class NetworkException : CeramicExceptionBase
    {
        public NetworkException(string message) : base(message) { }
        
        public NetworkException(string message, Exception innerException) : base(message, innerException) { }
    }
}
