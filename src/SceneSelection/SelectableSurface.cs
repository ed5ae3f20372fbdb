using Garlarel;
using UnityEngine;

namespace SceneSelection
{
    public class SelectableSurface : MonoBehaviour
    {
        public Surface Surface;
    }
}
