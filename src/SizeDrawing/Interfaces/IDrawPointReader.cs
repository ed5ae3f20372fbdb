/*
 * Implementers expose an array of Types through RequiredInputs.
 */
using System;

namespace SizeDrawing.Interfaces
{
    public interface IDrawPointReader
    {
        Type[] RequiredInputs { get; }
    }
}
