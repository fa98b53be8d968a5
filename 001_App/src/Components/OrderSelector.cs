/*
 * Builds a rounded frame holding one centred label that runs a callback when tapped, and lets the
 * owner switch it between enabled, disabled and completed looks. Create is the only place the
 * label is made, so Text, Complete and the tap handler all depend on the selector having been
 * built through it.
 */
using System;
using App.UI;
using Xamarin.Forms;

namespace App.Components
{
    /// <summary>
    /// A framed choice of the booking form ("Selecionar serviço", "Selecionar funcionário"); a tap
    /// while enabled opens its list.
    /// </summary>
    public class OrderSelector : Frame
    {
        Label label;

        /// <summary>
        /// Write-only: the label's text can be replaced but not read back through the selector.
        /// </summary>
        public string Text { set => label.Text = value; }

        public static OrderSelector Create(string text, Action onClick)
        {
            var selector = new OrderSelector
            {
                HasShadow = false,
                CornerRadius = 10,
                Padding = new Thickness(10),
                Margin = new Thickness(0, 5),
                BorderColor = ColorPalette.LightBlue
            };
            selector.label = new Label { Text = text, FontSize = 16, TextColor = ColorPalette.Gray, HorizontalTextAlignment = TextAlignment.Center };
            selector.Content = selector.label;
            selector.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The tap recognizer stays attached while the selector is disabled, so this
                    // check is what keeps a disabled selector from calling onClick.
                    if (selector.IsEnabled)
                        onClick();
                })
            });
            return selector;
        }

        public void Enable()
        {
            IsEnabled = true;
            BorderColor = ColorPalette.LightBlue;
        }

        public void Disable()
        {
            IsEnabled = false;
            BorderColor = ColorPalette.LightGray;
        }

        /// <summary>
        /// Marks the choice as made.
        /// </summary>
        public void Complete()
        {
            // Changes colours only and leaves IsEnabled as it is, so a completed selector can
            // still be tapped; a later Enable or Disable resets the border but not the label
            // colour set here.
            BorderColor = ColorPalette.DarkGreen;
            label.TextColor = ColorPalette.DarkGreen;
        }
    }
}
