/*
 * Pairs a GameObject with a Surface in one plain holder.
 */
using UnityEngine;

namespace Garlarel.RoomBuilderModule.Parts
{
    public class InteriorObject
    {
        public GameObject Object;
        public Surface Surface;
    }
}
