/*
 * Has the same shape as the contour exception but for meshes, with ByteNumber defaulting to 0 when
 * omitted. The viewer logs it as the failure position.
 */
using System;

namespace Garlarel.Exceptions
{
    public class CeramicMeshLoadingException : CeramicExceptionBase
    {
        public long ByteNumber { get; private set; }

        public CeramicMeshLoadingException(string message, long byteNumber = 0) : base(message) =>
            ByteNumber = byteNumber;

        public CeramicMeshLoadingException(string message, Exception innerException, long byteNumber = 0) : base(
            message, innerException) => ByteNumber = byteNumber;
    }
}
