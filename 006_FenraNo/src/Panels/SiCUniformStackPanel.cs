/*
 * Lays children out in a single row or column, giving small children their natural size and
 * splitting the remaining space evenly among the larger ones. MeasureOverride first measures every
 * child against the full space. It then repeatedly recomputes an equal share, moves each child
 * that fits within it to the fixed set, and finally measures the remaining children at that share.
 * ArrangeOverride places the children end to end in child order using the desired sizes left by
 * that measure pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

namespace FenraNo.Panels
{
    /// <summary>
    /// This specialized Stackpanel has the ability to ensure uniform width the child controls
    /// It operats only in horizontal Orientation mode and distributes width evenly.
    /// Not needed controls don't take more width the the need it.
    /// </summary>
    public class SiCUniformStackPanel : StackPanel
    {
        /// <summary>
        /// Along the stacking axis the result is the sum of the child desired sizes. Across it, the
        /// result is the largest child capped at the available extent.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            int count = Children.Count;
            List<UIElement> children = Children.Cast<UIElement>().ToList();
            bool horizontal = Orientation == System.Windows.Controls.Orientation.Horizontal;
            if(count == 0){
                return new Size(0, 0);
            }else
            {
                foreach(UIElement child in children )
                {
                    child.Measure(availableSize);
                }
                /* 
                 * Solution to equally distribute width:
                 * Allocate width using a social algorithm(start with uniform distribution):
                 * Start from the smallest child width, update shares and sizes iteratively
                 * Orientation Vertival == height instead of width
                */
                IEnumerable<UIElement> shareChildren = children;
                IEnumerable<UIElement> fixedChildren = Enumerable.Empty<UIElement>();
                Size allowedSize;
                int fixedCount = 0;
                // Example, width 300 with natural widths 50, 100 and 200: pass one has no fixed
                // children and a share of 300/3 = 100, so 50 and 100 become fixed. Pass two gives
                // (300 - 150)/1 = 150. The 200 child still exceeds it, so the fixed count stays at
                // two and the loop ends with a share of 150.
                do
                {
                    fixedCount = fixedChildren.Count();
                    if (horizontal)
                    {
                        var fixedWidthSum = fixedChildren.Select(child => child.DesiredSize.Width).Sum();
                        // The divisor is never zero: the first pass uses all children (count is
                        // above zero here), and later passes run only while shareChildren is
                        // non-empty.
                        var allowedWidth = (availableSize.Width - fixedWidthSum) / shareChildren.Count();
                        allowedSize = new Size(allowedWidth, availableSize.Height);
                    }
                    else
                    {
                        var fixedHeightSum = fixedChildren.Select(child => child.DesiredSize.Height).Sum();
                        var allowedHeight = (availableSize.Height - fixedHeightSum) / shareChildren.Count();
                        allowedSize = new Size(availableSize.Width , allowedHeight);
                    }
                    if (horizontal)
                    {
                        // Fixed children are picked again from all children each pass, compared
                        // with the newly enlarged share. An infinite available width makes the
                        // share infinite, so every child is fixed in the first pass.
                        fixedChildren = children.Where(child => child.DesiredSize.Width <= allowedSize.Width).ToList();
                    }
                    else
                    {
                        fixedChildren = children.Where(child => child.DesiredSize.Height <= allowedSize.Height).ToList();
                    }
                    shareChildren = children.Except(fixedChildren).ToList();
                } while ( fixedChildren .Count() > fixedCount && shareChildren.Any());
                foreach (UIElement child in shareChildren)
                {
                    // Only children larger than the final share are measured again, at that share,
                    // so their desired size reflects it in the sums below.
                    child.Measure(allowedSize);
                }
                // calculate total desired size;
                Size desiredSize = new Size();
                if (horizontal)
                {
                    desiredSize.Width = children.Select(child => child.DesiredSize.Width).Sum();
                    desiredSize.Height = Math.Min(children.Select(child => child.DesiredSize.Height).Max(), availableSize.Height);
                }
                else
                {
                    desiredSize.Width = Math.Min(children.Select(child => child.DesiredSize.Width).Max(), availableSize.Width);
                    desiredSize.Height = children.Select(child => child.DesiredSize.Height).Sum();
                }
                return desiredSize;
            }
            
        }
        protected override Size ArrangeOverride(Size availableSize)
        {
            int count = Children.Count;
            if (count == 0)
            {
                return new Size(0, 0);
            }else
            {
                List<UIElement> children = Children.Cast<UIElement>().ToList();
                bool horizontal = Orientation == System.Windows.Controls.Orientation.Horizontal;
                Rect geometry = new Rect(0, 0, 0, 0);
                Size size = new Size();
                if (horizontal)
                {
                    // All children share one cross-axis extent, which is the largest desired size
                    // capped at the final size.
                    var height = children.Select(child => child.DesiredSize.Height).Max();
                    geometry.Y = 0;
                    geometry.Height = Math.Min(availableSize.Height, height);
                }
                else
                {
                    var width = children.Select(child => child.DesiredSize.Width).Max();
                    geometry.X = 0;
                    geometry.Width = Math.Min(availableSize.Width, width);
                }
                double lastPos = 0;
                // Each child sits right after the previous one at exactly its desired main-axis
                // size, with nothing stretched to fill the panel.
                foreach (UIElement child in Children)
                {
                    if (horizontal)
                    {
                        geometry.X = lastPos;
                        geometry.Width = child.DesiredSize.Width;
                        lastPos += geometry.Width;
                    }
                    else
                    {
                        geometry.Y = lastPos;
                        geometry.Height = child.DesiredSize.Height;
                        lastPos += geometry.Height;
                    }
                    child.Arrange(geometry);

                }
                if(horizontal){
                    // The returned size is never smaller than the final size on either axis, even
                    // when the children take less.
                    size.Height = Math.Max(geometry.Height, availableSize.Height);
                    size.Width = Math.Max(lastPos, availableSize.Width);
                }else{
                    size.Width = Math.Max(geometry.Width, availableSize.Width);
                    size.Height = Math.Max(lastPos, availableSize.Height);
                }
                return size;
            }
        }
    }
}
