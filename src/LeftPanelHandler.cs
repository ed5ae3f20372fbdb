/*
 * Shows one panel at a time under this object: a panel not yet in the static list is instantiated,
 * parented here and given zero size delta and position, and the previously held panel is
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeftPanelHandler: MonoBehaviour
{
    private static List<GameObject> Panels;
    private static GameObject LeftPanelHolder;
    private static LeftPanelHandler Instance;

    void Awake()
    {
	    // SetLeftPanel reads these statics, so it must not run before this Awake.
	    Panels = new List<GameObject>();
	    Instance = this;
    }


    public static void SetLeftPanel(GameObject newPanel)
    {
	    if (!Panels.Contains(newPanel))
	    {
	        newPanel = Instantiate(newPanel);
		    Panels.Add(newPanel);
		    newPanel.transform.SetParent(Instance.transform);
		    RectTransform rect = newPanel.GetComponent<RectTransform>();
		    rect.sizeDelta = Vector2.zero;
		    rect.anchoredPosition = Vector2.zero;
	    }

	    if (LeftPanelHolder != null)
		    LeftPanelHolder.SetActive(false);
	    LeftPanelHolder = CommonTools.GetFirstOrDefault(newPanel, Panels);
    }
}
