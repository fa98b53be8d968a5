/*
 * Shows one advertisement as a tappable image. The constructor stores the ad, registers a tap
 * handler that opens the ad's link, and calls Draw to build the image from the ad's base64 data.
 */
using System;
using Xamarin.Forms;
using SlideOverKit;
using App.Views;
using App.Helpers;
using System.IO;
using System.Runtime.CompilerServices;
using Data.ViewModel.Mobile;

namespace App.Components
{
    public class Banner : StackLayout
    {
        public AdsViewModel Ads;
        public Banner(AdsViewModel ads)
        {
            Ads = ads;
            // The recognizer sits on the whole layout, so a tap anywhere on the banner, including
            // on the image, runs OnClick.
            this.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(OnClick) });
            Draw();
        }

        public void Draw()
        {
            Margin = 0;
            Padding = 0;
            Children.Clear();
            // The stream factory decodes Ads.Image again each time the source is read, and invalid
            // base64 throws FormatException at that point.
            Children.Add(new Image()
            {
                Aspect= Aspect.Fill,
                Source = ImageSource.FromStream(()=> new MemoryStream(Convert.FromBase64String(Ads.Image))),
                Margin = new Thickness(0, 0, 0, 0),
                HeightRequest = App.ScreenHeight / 10
            });
        }

        public void OnClick()
        {
            Device.OpenUri( new Uri( Ads.Link));
        }
    }
}
