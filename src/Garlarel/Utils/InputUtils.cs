/*
 * Detects a key chord: true only on the frame the last given key goes down while all earlier keys
 * are held.
 */
using UnityEngine;

namespace Garlarel.Utils
{
    public static class InputUtils
    {
        public static bool GetHotkeyDown(KeyCode keyCode1, KeyCode keyCode2, KeyCode? keyCode3 = null,
            KeyCode? keyCode4 = null)
        {
            // The last non-null key is the trigger, and keyCode4 is ignored when keyCode3 is null.
            // For LeftControl, LeftShift and S, both modifiers must be held while S is pressed
            // that frame.
            if (keyCode3.HasValue)
            {
                if (keyCode4.HasValue)
                    return Input.GetKey(keyCode1) && Input.GetKey(keyCode2) && Input.GetKey(keyCode3.Value) &&
                           Input.GetKeyDown(keyCode4.Value);
                
                return Input.GetKey(keyCode1) && Input.GetKey(keyCode2) && Input.GetKeyDown(keyCode3.Value);
            }

            return Input.GetKey(keyCode1) && Input.GetKeyDown(keyCode2);
        }
    }
}
