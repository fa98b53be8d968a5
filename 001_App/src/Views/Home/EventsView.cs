/*
 * Lists every event in Configuration.Events as a rounded card showing its name and end date inside
 * a scroll view under the "Eventos" nav bar. Tapping a card pushes an EventView, which finds the
 * event again by its ID.
 */
using App.Components;
using App.UI;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class EventsView : StackLayout
    {
        public EventsView()
        {
            DrawScreen();
        }

        public void DrawScreen()
        {
            CustomNavBar navbar = BaseContentPage.Instance.ConfigureNavBar("Eventos", true, true, ColorPalette.LightBlue);

            BackgroundColor = ColorPalette.ExtraLightGray;

            StackLayout content = new StackLayout() { Children = { navbar }, Padding = new Thickness(20) };

            ScrollView scroll = new ScrollView() { Content = content, Padding = new Thickness(0, 10) };

            foreach (var @event in Configuration.Events)
            {
                // The end date shows only day and month ("dd/MM"), with no year.
                Frame frame = new Frame() { HasShadow = false, CornerRadius = 10, Content = new StackLayout
                {
                    BackgroundColor = ColorPalette.White, Children = {
                        new StackLayout() { Orientation = StackOrientation.Horizontal, Children =
                        {
                            new Label() { Text = @event.Name, TextColor = ColorPalette.Gray, FontAttributes = FontAttributes.Bold, FontSize = 14, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start },
                            new Label() { Text = "Até " + @event.End.ToString("dd/MM"), TextColor = ColorPalette.Gray, FontAttributes = FontAttributes.Italic, FontSize = 13, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.End, MinimumWidthRequest = 30 },
                        }}
                    }
                }
                };

                frame.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() =>
                    {
                        // Since C# 5 the foreach variable is fresh for each iteration, so each
                        // card's command captures its own event.
                        BaseContentPage.Instance.PushView(new EventView(@event.ID));
                    })
                });

                content.Children.Add(frame);
            }

            Children.Add(navbar);
            Children.Add(scroll);
        }
    }
}
