/*
 * Links a scene object to its window model and its area type.
 */
using Garlarel;
using UnityEngine;

namespace SceneSelection
{
    public class SelectableWindow : MonoBehaviour
    {
        public AbstractWindow Window;
        public CeramicAreaType WindowType;
    }
}
