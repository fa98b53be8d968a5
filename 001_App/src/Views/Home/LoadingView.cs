/*
 * Builds a semi-transparent overlay that fills its parent and centres a white activity indicator,
 * which spins at once because IsRunning is set here.
 */
using App.UI;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class LoadingView : StackLayout
    {
        public LoadingView()
        {
            DrawScreen();
        }

        public void DrawScreen()
        {
            BackgroundColor = ColorPalette.BlackSemiTransparent;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            // The indicator is a square one fifth of the screen width, centred vertically by
            // CenterAndExpand.
            Children.Add(new ActivityIndicator
            {
                IsRunning = true,
                IsVisible = true,
                WidthRequest = App.ScreenWidth / 5,
                HeightRequest = App.ScreenWidth / 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Color = ColorPalette.White
            });
        }
    }
}
