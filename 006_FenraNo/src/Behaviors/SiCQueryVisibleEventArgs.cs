/*
 * Event data that starts as potentially visible; any handler calling SetHidden turns that off for
 * good, since nothing sets it back.
 */
using System;

namespace FenraNo.Behaviors
{
  /// <summary>
  ///  EventArgs für QueryVisible 
  /// </summary>
  class SiCQueryVisibleEventArgs : EventArgs
  {
    internal SiCQueryVisibleEventArgs(bool wantToGoVisible)
    {
      IsPotentialyVisible = true;
      WantToGoVisible = wantToGoVisible;
    }

    public bool WantToGoVisible { get; private set; }
    public bool IsPotentialyVisible { get; private set; }

    public void SetHidden()
    {
      IsPotentialyVisible = false;
    }
  }
}
