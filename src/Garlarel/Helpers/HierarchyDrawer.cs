/*
 * Draw accepts a CeramicScene and returns without doing anything with it.
 */
using System;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garlarel.Helpers
{
    public class HierarchyDrawer
    {
        public void Draw(CeramicScene ceramicScene)
        {
        }
    }
}
