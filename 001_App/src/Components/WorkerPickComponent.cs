/*
 * Builds a selection card for one worker: the name in bold light blue, centred above a square
 * photo a third of App.ScreenWidth wide, both in an inner stack on a white background. Create is
 * static and returns a new tree on each call.
 */
using Data.ViewModel.Mobile;
using System;
using System.IO;
using Xamarin.Forms;

namespace App.Components
{
    public class WorkerPickComponent
    {
        public static StackLayout Create(WorkerViewModel worker)
        {
            return new StackLayout
            {
                BackgroundColor = UI.ColorPalette.White,
                Children =
                {
                    new StackLayout()
                    {
                        // The inner stack fills the width, while the image below sets no
                        // horizontal option of its own. Its base64 Photo is decoded only when the
                        // image source opens the stream, so a bad value fails when the image
                        // loads, not during Create.
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new Label
                            {
                                // worker.Name is read right away, so a null worker throws here.
                                Text = worker.Name,
                                TextColor = UI.ColorPalette.LightBlue,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                Margin = new Thickness(0,5)
                            },
                            new Image
                            {
                                VerticalOptions = LayoutOptions.StartAndExpand,
                                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(worker.Photo))),
                                WidthRequest = App.ScreenWidth/3,
                                HeightRequest = App.ScreenWidth/3,
                                Margin = new Thickness(0,0,0,0)
                            }
                        }
                    }
                }
            };
        }
    }
}
