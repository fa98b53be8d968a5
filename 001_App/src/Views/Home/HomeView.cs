/*
 * Builds the welcome screen: a full-screen background image with the navbar, logo, user name and
 * two action buttons layered over it. Both images are decoded from base64 strings in
 * Configuration.User. The buttons hand navigation to BaseContentPage.Instance, which owns the
 * routes to the directions and appointment screens.
 */
using System;
using System.IO;
using App.UI;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class HomeView : Grid
    {
        public HomeView()
        {
            DrawScreen();
        }

        public void DrawScreen()
        {
            // The stream factory decodes Configuration.User.IDBI each time the image source opens
            // it. Convert.FromBase64String throws on text that is not valid base64.
            var background = new Image
            {
                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Configuration.User.IDBI))),
                WidthRequest = App.ScreenWidth,
                HeightRequest = App.ScreenHeight,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };

            // Width and height are both half the screen width, which gives a square area for the
            // logo.
            var logo = new Image
            {
                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Configuration.User.IDL))),
                WidthRequest = App.ScreenWidth / 2,
                HeightRequest = App.ScreenWidth / 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var Username = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Configuration.User.Name,
                FontSize = 18,
                TextColor = ColorPalette.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };

            var container = new StackLayout
            {
                Children = {
                    logo,
                    Username
                },
                Margin = new Thickness(10, 5),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var goToArriveButton = new Button
            {
                BackgroundColor = ColorPalette.DarkBlue,
                TextColor = ColorPalette.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = " Como chegar",
                Margin = new Thickness(0, 0, 0, 0)
            };
            goToArriveButton.Clicked += (sender, e) =>
            {
                BaseContentPage.Instance.HowToArrive();
            };

            var scheduleButton = new Button
            {
                BackgroundColor = ColorPalette.DarkGreen,
                TextColor = ColorPalette.White,
                Text = "Agendar",
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0)
            };
            scheduleButton.Clicked += (sender, e) =>
            {
                BaseContentPage.Instance.ShowAppointmentView();
            };

            // EndAndExpand pushes the button row to the bottom of the remaining space, while
            // container stays centred above it.
            var scheduleContainer = new StackLayout
            {
                Children = {
                    goToArriveButton,
                    scheduleButton
                },
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 10),
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // A HeightRequest equal to the screen height lets the expand options spread the logo
            // and buttons over the whole screen.
            var stackLayout = new StackLayout
            {
                Children = { BaseContentPage.Instance.ConfigureNavBar("Bem-vindo(a)", false, true, ColorPalette.LightBlue), container, scheduleContainer },
                HeightRequest = App.ScreenHeight
            };

            // A single row and column with both views placed in cell 0,0 stacks stackLayout on top
            // of the background, because later children draw over earlier ones. Nothing is cleared
            // first, so each further call adds another definition and both layers again.
            RowDefinitions.Add(new RowDefinition());
            ColumnDefinitions.Add(new ColumnDefinition());
            Children.Add(background, 0, 0);
            Children.Add(stackLayout, 0, 0);
        }
    }
}
