/*
 * Carries a message, an optional inner exception and a ByteNumber that both constructors require
 * and only they can set. The storage's contour loading catches this type.
 */
using System;

namespace Garlarel.Exceptions
{
    public class CeramicContourLoadingException : CeramicExceptionBase
    {
        public long ByteNumber { get; private set; }

        public CeramicContourLoadingException(string message, long byteNumber) : base(message) =>
            ByteNumber = byteNumber;

        public CeramicContourLoadingException(string message, Exception innerException, long byteNumber) : base(
            message, innerException) => ByteNumber = byteNumber;
    }
}
