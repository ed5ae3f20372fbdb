/*
 * Exception that carries only a message and is visible within its assembly.
 */
using System;

namespace ClipperLib
{
    internal class ClipperException : Exception
    {
        public ClipperException(string description): base(description){}
    }
}
