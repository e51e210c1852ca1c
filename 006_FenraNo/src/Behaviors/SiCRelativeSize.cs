/*
 * Holds a FrameworkElement passed to its private constructor, which rejects null, so instances can
 * be created only inside the class.
 */
using System;
using System.Windows;
namespace FenraNo.Behaviors
{
  class SiCRelativeSize
  {
    FrameworkElement attachedFrameworkElement = null;

    private SiCRelativeSize(FrameworkElement attachedFrameworkElement)
    {
      if (attachedFrameworkElement == null)
        throw new ArgumentNullException("attachedFrameworkElement");

      this.attachedFrameworkElement = attachedFrameworkElement;
    }
  }
}
