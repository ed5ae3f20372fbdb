/*
 * Links a scene object to the Wall it represents.
 */
using Garlarel;
using UnityEngine;

namespace SceneSelection
{
    public class WallSelectable : MonoBehaviour
    {
        public Wall Wall;
    }
}
