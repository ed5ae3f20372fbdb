/*
 * Makes an image button with a selected look that works like a radio button. A press on an
 * unselected button first clears every selected button that ButtonsContainer.GetButtons returns,
 * then selects this one. A press on the selected button clears it. The image uses SelectedColor
 * when selected and NormalColor otherwise, while the label takes the opposite color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class UiButton: MonoBehaviour, IPointerDownHandler
{
    public Color SelectedColor;
    public Color NormalColor;

    Image Image;
    Text Text;
    bool Selected;

    void Start()
	{
	    Initialize();
	}

    protected virtual void Initialize()
    {
        ButtonsContainer.Registry(this);
        Image = GetComponent<Image>();
        Image.color = NormalColor;
        Text = GetComponentInChildren<Text>();
        if (Text == null)
            Debug.LogError("There is no label on button: " + gameObject.name);
        ChangeColor(false);
        Selected = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        HandleClick();
    }

    public virtual void HandleClick() //click event
    {
        if (!Selected)
        {
            foreach (var itr in ButtonsContainer.GetButtons())
            {
                if (itr.Selected)
                    itr.OnExit();
            }

        	OnPress();	
        }
        else
            OnExit();
    }

    public virtual void OnPress()
    //this function will fires when ever click start
    {
        ChangeColor(true);
        Selected = true;
    }

    public virtual void OnExit() //this function fires when ever click close
    {
        ChangeColor(false);
        Selected = false;
    }

    protected void ChangeColor(bool selected)
    {
        Image.color = selected ? SelectedColor : NormalColor;
        // A missing label is only logged in Initialize, so its color is set only when one was
        // found.
        if (Text != null)
            Text.color = selected ? NormalColor : SelectedColor;
    }
    
}
