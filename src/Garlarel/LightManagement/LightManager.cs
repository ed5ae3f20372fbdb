/*
 * Registers rooms whose lights switch with occupancy. AddRoom turns the given lights off and
 * attaches a RoomLightTrigger child to this object, keeping it in a list. Awake must run before
 * AddRoom, since it creates that list and publishes Instance.
 */
using System.Collections.Generic;
using Garlarel.SceneManagement.DTOs;
using UnityEngine;

namespace Garlarel.LightManagement
{
    public class LightManager : MonoBehaviour
    {
        public static LightManager Instance { get; private set; }
        
        private List<RoomLightTrigger> _triggers;

        public void AddRoom(CeramicRoom room, Light[] lights)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = false;
            }
            
            var trigger = RoomLightTrigger.Create(transform, room, lights);
            _triggers.Add(trigger);
        }

        private void Awake()
        {
            _triggers = new List<RoomLightTrigger>();
            Instance = this;
        }
    }
}
