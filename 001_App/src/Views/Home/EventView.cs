/*
 * Shows one event full-screen: a single grid cell holds the event image, a semi-transparent dark
 * overlay and a column with name, date range and a scrollable description. Children added later
 * draw on top, so the overlay dims the image beneath the text. The Guid constructor looks the
 * event up in Configuration.Events; the other takes the view model directly.
 */
using App.UI;
using Data.ViewModel.Mobile;
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class EventView : Grid
    {
        public EventView(Guid eventID)
        {
            // First throws InvalidOperationException when no event has this ID.
            DrawScreen(Configuration.Events.First(ev => ev.ID == eventID));
        }

        public EventView(EventViewModel @event)
        {
            DrawScreen(@event);
        }

        public void DrawScreen(EventViewModel @event)
        {
            // One column and one row sized to the screen make every child share cell (0,0).
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(App.ScreenWidth) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(App.ScreenHeight) });

            // The base64 string is decoded inside the stream factory, which runs when the image
            // loads, so a malformed string throws FormatException then rather than here.
            Image image = new Image() { WidthRequest = App.ScreenWidth, HeightRequest = App.ScreenHeight, Aspect = Aspect.AspectFill, Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(@event.Image))) };

            BoxView boxView = new BoxView() { WidthRequest = App.ScreenWidth, HeightRequest = App.ScreenHeight, BackgroundColor = ColorPalette.BlackSemiTransparent };

            Label name = new Label() { Text = @event.Name, TextColor = ColorPalette.White, FontAttributes = FontAttributes.Bold, FontSize = 18, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(30, 30, 30, 10) };

            // A 1.5-high label with a white background serves as a horizontal rule under the name.
            Label divider = new Label() { Margin = new Thickness(30, 0, 30, 0), HeightRequest = 1.5, BackgroundColor = ColorPalette.White };

            // ToShortDateString follows the current culture's short date format.
            Label eventDetails = new Label()
            {
                Text = @event.Start.ToShortDateString() + " - " + @event.End.ToShortDateString(),
                TextColor = ColorPalette.White,
                FontAttributes = FontAttributes.Italic,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 20, 0, 10)
            };

            Label description = new Label() { Text = @event.Description, TextColor = ColorPalette.ExtraLightGray, FontSize = 16, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(20, 20, 20, 20) };

            // The description sits in its own ScrollView so long text scrolls while the name and
            // dates stay in place.
            StackLayout content = new StackLayout()
            {
                Children =
                {
                    name,
                    divider,
                    eventDetails,
                    new ScrollView()
                    {
                        Content = description,
                        Padding = new Thickness(0, 0, 0, 20)
                    }
                }
            };

            // The order of these adds sets the stacking: image at the bottom, overlay, then text.
            Children.Add(image, 0, 0);
            Children.Add(boxView, 0, 0);
            Children.Add(content, 0, 0);
        }
    }
}
