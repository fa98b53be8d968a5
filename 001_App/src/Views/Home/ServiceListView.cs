/*
 * Lists Configuration.Services as gray rounded frames inside a padded scroll view. When
 * performClicks is true, each frame gets a tap handler that goes back one page and raises
 * OnSelected with that frame's service. When it is false, the list is display-only and titled
 * "Serviços".
 */
using App.Components;
using App.UI;
using System;
using Xamarin.Forms;

using PCL = Data.ViewModel.Mobile;

namespace App.Views.Home {
    public class ServiceListView : StackLayout {
        public ServiceListView (bool performClicks = true) {
            DrawScreen (performClicks);
        }

        public void DrawScreen (bool performClicks) {
            Children.Add (BaseContentPage.Instance.ConfigureNavBar (performClicks ? "Selecione um serviço" : "Serviços", true, false, ColorPalette.LightBlue));
            StackLayout mainArea = new StackLayout ();
            ScrollView scroll = new ScrollView {
                Content = mainArea,
                Padding = 10,
            };
            BackgroundColor = ColorPalette.ExtraLightGray;

            // Each loop iteration gets its own item variable, so every tap command reports the
            // service of its own frame.
            foreach (PCL.ServiceViewModel item in Configuration.Services) {
                StackLayout service = ServicePickComponent.Create (item);

                Frame container = new Frame {
                    HasShadow = false,
                    CornerRadius = 10,
                    Margin = new Thickness (0, 0, 0, 5),
                    Padding = new Thickness (0),
                    BackgroundColor = ColorPalette.Gray,
                    BorderColor = ColorPalette.ExtraLightGray,
                    Content = service
                };
                // The inner padding is 10 on iOS and 0 on other platforms.
                service.Padding = (Device.RuntimePlatform == Device.iOS) ? 10 : 0;
                if (performClicks) {
                    container.GestureRecognizers.Add (new TapGestureRecognizer () {
                        Command = new Command (() => {
                            // The back navigation runs before OnSelected, so this list page is
                            // left before subscribers update their own view.
                            BaseContentPage.Instance.PublicOnBackButtonPressed ();
                            OnSelected?.Invoke (item);
                        })
                    });
                }
                mainArea.Children.Add (container);
            }

            Children.Add (scroll);
        }
        /// <summary>
        /// With no subscriber the event is null, and the null-conditional invoke turns a tap into
        /// back navigation only.
        /// </summary>
        public event Action<PCL.ServiceViewModel> OnSelected;
    }
}
