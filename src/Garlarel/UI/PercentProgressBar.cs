/*
 * Shows a fraction by scaling the child named "Current" along x.
 */
using UnityEngine;

namespace Garlarel.UI
{
  public class PercentProgressBar : MonoBehaviour
  {
    protected Transform _current;

    protected void Awake()
    {
      _current = transform.Find("Current");
    }

    public void UpdateBar(float percent)
    {
      // Out-of-range input is clamped: 1.4 shows full, -0.2 shows empty.
      percent = Mathf.Clamp01(percent);

      _current.localScale = new Vector3(percent, 1, 1);
    }
  }
}
