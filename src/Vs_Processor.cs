/*
 * Holds only a static Instance reference to a Vs_Processor.
 */
using UnityEngine;
using UnityEngine.UI;
public class Vs_Processor : MonoBehaviour {

    public static Vs_Processor Instance;
}
