/*
 * Static store, shared between loading steps, of loaded objects and lights paired with their scene
 * records. Both lists are null until Clear first runs. Clear creates them, or empties them in
 * place so that existing references see the change.
 */
using System.Collections.Generic;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;

namespace Garlarel
{
    public static class LoadedSceneData
    {
        public static List<(GameObject, CeramicObject)> Objects;
        public static List<(Light, CeramicLight)> Lights;

        public static void Clear()
        {
            if (Lights == null)
            {
                Lights = new List<(Light, CeramicLight)>();
            }
            else
            {
                Lights.Clear();
            }
            
            if (Objects == null)
            {
                Objects = new List<(GameObject, CeramicObject)>();
            }
            else
            {
                Objects.Clear();
            }
        }
    }
}
