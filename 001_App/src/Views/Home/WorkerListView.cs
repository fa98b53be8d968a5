/*
 * Shows a list of workers as a screen: a nav bar from BaseContentPage on top, and below it a
 * scrolling column with one framed WorkerPickComponent per worker. When performClicks is true,
 * each frame can be tapped, and picking one closes this screen and raises OnSelected with that
 * worker. When it is false, the list cannot be tapped and gets a different title.
 */
using App.Components;
using App.UI;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using PCL = Data.ViewModel.Mobile;

namespace App.Views.Home {
    public class WorkerListView : StackLayout {
        public WorkerListView (IEnumerable<PCL.WorkerViewModel> workers, bool performClicks = true) {
            DrawScreen (workers, performClicks);
        }

        public void DrawScreen (IEnumerable<PCL.WorkerViewModel> workers, bool performClicks) {
            Children.Add (BaseContentPage.Instance.ConfigureNavBar (performClicks ? "Selecione um funcionário" : "Funcionários", true, false, ColorPalette.LightBlue));
            StackLayout mainArea = new StackLayout ();
            ScrollView scroll = new ScrollView {
                Content = mainArea,
                Padding = 10,
            };
            BackgroundColor = ColorPalette.ExtraLightGray;

            // An empty sequence still yields the nav bar and an empty scroll area.
            foreach (PCL.WorkerViewModel item in workers) {
                StackLayout worker = WorkerPickComponent.Create (item);

                Frame container = new Frame {
                    HasShadow = false,
                    CornerRadius = 10,
                    Margin = new Thickness (0, 0, 0, 5),
                    Padding = new Thickness (0),
                    BackgroundColor = ColorPalette.Gray,
                    BorderColor = ColorPalette.ExtraLightGray,
                    Content = worker
                };
                worker.Padding = (Device.RuntimePlatform == Device.iOS) ? 10 : 0;
                if (performClicks) {
                    container.GestureRecognizers.Add (new TapGestureRecognizer () {
                        Command = new Command (() => {
                            // Pops this list before notifying, so the handler runs with the
                            // previous view back on top.
                            BaseContentPage.Instance.PublicOnBackButtonPressed ();
                            // A C# foreach gives each iteration its own item variable, so every
                            // frame's command reports its own worker rather than the last one in
                            // the list.
                            OnSelected?.Invoke (item);
                        })
                    });
                }
                mainArea.Children.Add (container);
            }

            Children.Add (scroll);
        }
        public event Action<PCL.WorkerViewModel> OnSelected;
    }
}
