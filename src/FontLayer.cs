/*
 * Unity component holding one public, serialized InputField reference.
 */
using UnityEngine.UI;
using System;
using UnityEngine;


[Serializable]
public class FontLayer: MonoBehaviour{
  public InputField Preview_Input_Text;
}
