/*
 * Lays out a horizontal, padded bar in the given colour, with a title label that expands to fill
 * the middle and optional tappable icons at either end. Taps on the icons raise BackButtonClicked
 * or MenuButtonClicked, so owners subscribe to those events instead of reaching into the icons.
 */
using System;
using Xamarin.Forms;

namespace App.UI
{
    /// <summary>
    /// Top bar of a screen: an optional back icon, the title and an optional menu icon.
    /// </summary>
    public class CustomNavBar : StackLayout
    {
        public event Action BackButtonClicked;
        public event Action MenuButtonClicked;

        public CustomNavBar(bool showBackButton, string title, bool showMenuButton, Color color)
        {
            Orientation = StackOrientation.Horizontal;
            BackgroundColor = color;
            Padding = new Thickness(10);

            if (showBackButton)
                Children.Add(GetIcon("back.svg", () => BackButtonClicked?.Invoke()));

            Children.Add(new Label
            {
                Text = title,
                TextColor = ColorPalette.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });

            if (showMenuButton)
                Children.Add(GetIcon("menu.svg", () => MenuButtonClicked?.Invoke()));
        }

        Icon GetIcon(string fileName, Action onClicked)
        {
            var icon = new Icon
            {
                FileName = fileName,
                Color = ColorPalette.White,
                WidthRequest = 25,
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.Center
            };
            icon.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(onClicked) });
            return icon;
        }
    }
}
