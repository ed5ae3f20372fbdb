/*
 * Tracks overall progress while nested steps report in their own units; each report or status
 * change pushes a new ProgressInfo snapshot to OnProgress.
 */
using System;
using System.Collections.Generic;

namespace Garlarel.UI
{
  public class ProgressInfo
  {
    public float Progress;
    public string Status;
  }

  public class ProgressNotifier
  {
    public float Progress { get; private set; }
    
    private readonly Stack<float> _coefs;
    private float _currentCoef;
    private string _text;

    public Action<ProgressInfo> OnProgress;

    public ProgressNotifier()
    {
      _coefs = new Stack<float>();
      _currentCoef = 1;
      _text = "";
    }

    /// <summary>
    /// Down and Up must pair: Down(0.5) then Down(0.2) scales increments by 0.1 until two Up calls
    /// restore 1.
    /// </summary>
    public void Down(float coef)
    {
      _coefs.Push(coef);
      _currentCoef *= coef;
    }

    public void Up()
    {
      // Up without a matching Down pops an empty stack and throws.
      var coef = _coefs.Pop();
      _currentCoef /= coef;
    }

    public void UpdateProgress(float increment)
    {
      Progress += increment * _currentCoef;
      OnProgress?.Invoke(new ProgressInfo { Progress = Progress, Status = _text });
    }

    public void UpdateText(string text)
    {
      _text = text;
      OnProgress?.Invoke(new ProgressInfo { Progress = Progress, Status = _text });
    }
  }
}
