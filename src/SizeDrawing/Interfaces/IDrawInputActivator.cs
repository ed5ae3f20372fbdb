/*
 * Exposes one event, InputActivated, whose argument is a System.Type.
 */
using System;

namespace SizeDrawing.Interfaces
{
    public interface IDrawInputActivator
    {
        event Action<Type> InputActivated;
    }
}
