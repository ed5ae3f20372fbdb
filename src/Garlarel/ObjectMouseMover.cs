using System;

namespace Garlarel
{
    /// <summary>
    /// Raises WindowUpdate when an object move ends, so the tiles and reflections are rebuilt.
    /// </summary>
    public class ObjectMouseMover : BaseMouseMover
    {
        public static event Action WindowUpdate;
    }
}
