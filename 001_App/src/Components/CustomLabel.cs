/*
 * Wraps a Label in a shadowless, zero-padding Frame so that a label can have a frame's padding and
 * background. Write-only properties pass text and font settings through to the inner label.
 */
using Xamarin.Forms;

namespace App.Components
{
    public class CustomLabel : Frame
    {
        /// <summary>
        /// Assigning a different label here does not change Content, which stays the label set in
        /// the constructor.
        /// </summary>
        public Label Label { get => _Label; set => _Label = value; }
        private Label _Label;
        /// <summary>
        /// Sets the frame's own padding around the label, not the label's padding.
        /// </summary>
        public Thickness CustomPadding { set => Padding = value; }

        internal string Text { set => Label.Text = value; }
        internal Color TextColor { set => Label.TextColor = value; }
        internal FontAttributes FontAttributes { set => Label.FontAttributes = value; }
        internal double FontSize { set => Label.FontSize = value; }
        internal TextAlignment HorizontalTextAlignment { set => Label.HorizontalTextAlignment =value; }
        internal TextAlignment VerticalTextAlignment { set => Label.VerticalTextAlignment = value; }

        public CustomLabel(Label label = null)
        {
            // When no label is passed, a new blank Label is created, so Label is never null right
            // after construction.
            if (label == null)
                label = new Label();
            _Label = label;
            Content = label;
            HasShadow = false;

            CustomPadding = new Thickness(0);
        }
    }
}
