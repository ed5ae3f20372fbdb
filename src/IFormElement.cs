/*
 * Unity component pairing ID, flag and value fields with its own InputField.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

[Serializable]
public class IFormElement: MonoBehaviour{
public string ID;
 public bool Save;
 public string vValue;
 public InputField myData;

     private void Awake(){
         // Replaces any editor-assigned value, and is null if this GameObject lacks an InputField.
         myData = this.GetComponent<InputField>();
     }

}
