using System;

namespace Garlarel
{
    /// <summary>
    /// Raises when there are issues with texture loading, includes incorrect extension, no access to file, etc.
    /// </summary>
    public class TextureLoadingException : CeramicExceptionBase
    {
        public TextureLoadingException(string message) : base(message) { }
        
        /// <summary>
        /// Keeps the underlying error, such as a file access failure, as InnerException.
        /// </summary>
        public TextureLoadingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
