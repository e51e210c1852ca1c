using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// This sets a read-only IsTextTrimmed flag for every SiCTextBlock, recalculated each time its
    /// size changes.
    /// </summary>
    public class SiCTextBlockService
    {
        /// <summary>
        /// The key is public, so code outside this class can also set the supposedly read-only
        /// value.
        /// </summary>
        public static readonly DependencyPropertyKey IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTextTrimmed", typeof(bool), typeof(SiCTextBlockService),
                                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedKey.DependencyProperty;

        [System.ComponentModel.Description("Gibt einen Wert zurück, der angibt ob der Text des gegebenen TextBlocks getrimmt ist.")]
        [AttachedPropertyBrowsableForType(typeof(SiCTextBlock))]
        [System.ComponentModel.Category("Evvovik")]
        public static bool GetIsTextTrimmed(SiCTextBlock target)
        {
            return (bool)target.GetValue(IsTextTrimmedProperty);
        }

        private static void SetIsTextTrimmed(SiCTextBlock target, bool value)
        {
            target.SetValue(IsTextTrimmedKey, value);
        }

        static SiCTextBlockService()
        {
            // Register for the SizeChanged event on all TextBlock objects, even if the event was marked as handled.
            EventManager.RegisterClassHandler(typeof(SiCTextBlock), FrameworkElement.SizeChangedEvent,
                                              new SizeChangedEventHandler(OnTextBlockSizeChanged), true);
        }

        /// <summary>
        /// If the arrange is not yet valid, the previous value is returned unchanged instead of
        /// measuring against stale sizes.
        /// </summary>
        private static bool CalculateIsTextTrimmed(SiCTextBlock textBlock, bool calculateOneLine, string calculateText = "")
        {
            bool isTrimmed = false;

            // Only perform calculations while the TextBlock is already part of the visual tree.
            if (textBlock.IsArrangeValid)
            {
                string text = textBlock.Text;
                double textBlockHeight = textBlock.ActualHeight;

                // When calculateText is empty or whitespace, the block's own text is measured.
                if (!String.IsNullOrWhiteSpace(calculateText))
                {
                    text = calculateText;
                }

                // Am Anfang des Methodenaufrufs wird nach textBlock.IsArrangeValid überprüft
                Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
                // Display formatting and the current culture are used here; the result can differ
                // slightly from the block's own rendering if those settings do not match.
                FormattedText formattedText = new FormattedText(text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground, null, TextFormattingMode.Display);
                formattedText.Trimming = TextTrimming.None;
                // This is the height before MaxTextWidth is set, so the text is on a single line
                // except for explicit line breaks.
                double wholeTextHeight = formattedText.Height;

                if (calculateOneLine)
                {
                    // In one-line mode, the comparison is against the unwrapped height rather than
                    // the block's height.
                    textBlockHeight = wholeTextHeight;
                }

                formattedText.MaxTextWidth = textBlock.ActualWidth;

                // When the maximum text width of the FormattedText instance is set to the actual
                // width of the textBlock, if the textBlock is being trimmed to fit then the formatted
                // text will report a larger height than the textBlock.  Should work whether the
                // textBlock is single or multi-line.
                // The "formattedText.Height > textBlock.ActualHeight" check is a new addition to handle
                // single-line textBlocks, because the guess-timation wasn't working for them.
                isTrimmed = formattedText.Height > textBlockHeight && formattedText.Height != wholeTextHeight;
            }
            else
            {
                isTrimmed = GetIsTextTrimmed(textBlock);
            }

            return isTrimmed;
        }

        private static bool CalculateIsTextTrimmed(SiCTextBlock textBlock)
        {
            // call it with by default textblock (mode: word wrap)
            bool isTrimmed = CalculateIsTextTrimmed(textBlock,false,"");

            // With WrapWithOverflow, a word longer than the width overflows rather than wrapping,
            // so the height check cannot see it; the longest word is measured by itself instead.
            if (!isTrimmed) // also no trimmed found, test with mode: word wrap with overflow
            {
                // Am Anfang des Methodenaufrufs wird nach textBlock.IsArrangeValid überprüft
                if (textBlock.IsArrangeValid && textBlock.TextWrapping == System.Windows.TextWrapping.WrapWithOverflow)
                {
                    // Only spaces separate words here, so tabs and line breaks stay within a
                    // single word.
                    string[] words = textBlock.Text.Split(' ');

                    // A single-word text skips this second check.
                    if (words.Length > 1)
                    {
                        string longestWord = words[0];
                        for (int i = 1; i < words.Length; i++)
                        {
                            // When several words tie, the first longest one is kept because of the
                            // strict comparison.
                            if(words[i].Length > longestWord.Length)
                            {
                                longestWord = words[i];
                            }
                        }

                        isTrimmed = CalculateIsTextTrimmed(textBlock,true,longestWord);
                    }
                }
            }

            return isTrimmed;
        }

        public static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SiCTextBlock textBlock = sender as SiCTextBlock;

            if (textBlock != null)
            {
                // Without trimming, or with empty or whitespace text, nothing can be cut off, so
                // the flag is reset without measuring.
                if (textBlock.TextTrimming == TextTrimming.None || string.IsNullOrWhiteSpace(textBlock.Text))
                {
                    SetIsTextTrimmed(textBlock, false);
                }
                else
                {
                    SetIsTextTrimmed(textBlock, CalculateIsTextTrimmed(textBlock));
                }
            }
        }
    }
}
