/*
 * Shows progress reports on the next frame after they arrive, keeping only the latest report per
 * frame.
 */
using TMPro;
using UnityEngine;

namespace Garlarel.UI
{
  public class UIController : MonoBehaviour
  {
    public float HideTime = 1;

    public static UIController Instance;

    public GameObject UIObject;
    public PercentProgressBar CommonProgress;
    public TextMeshProUGUI Caption;

    private bool _hide;
    private ProgressInfo _newInfo;
    private float _timeToHide;

    private void Awake()
    {
      Instance = this;
    }
    
    private void Update()
    {
      // A Hide since the last frame drops any pending report, so it cannot reopen the panel.
      if (_hide)
        _newInfo = null;
      _hide = false;
      
      if (_newInfo != null)
      {
        Show();
        // The countdown restarts on each report and stops once it reaches zero.
        _timeToHide = HideTime;

        CommonProgress.UpdateBar(_newInfo.Progress);
        Caption.text = _newInfo.Status;
        _newInfo = null;
      }
      else if (_timeToHide <= 0)
        return;
      
      _timeToHide -= Time.deltaTime;
    }

    public void OnProgress(ProgressInfo info)
    {
      _newInfo = info;
    }

    public void Show()
    {
      UIObject.SetActive(true);
    }
    
    public void Hide()
    {
      _hide = true;
      UIObject.SetActive(false);
    }
  }
}
