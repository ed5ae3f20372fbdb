/*
 * Waits 1.5 seconds after Start, then activates gogo and applies the saved language, which
 * defaults to 0.
 */
using UnityEngine;

public class startlate : MonoBehaviour
{ 
    public GameObject gogo;
    void Start()
    {
        Invoke("Start1",1.5f);
    }
    private void Start1()
    {
        gogo.gameObject.SetActive(true);
        VelsaTra.Manager.myInstance.vs_set_Lang(PlayerPrefs.GetInt("lang",0));
    }
}
