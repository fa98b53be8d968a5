/*
 * Shows the products from Configuration.Products as a scrollable list. Each product is built by
 * ProductPickComponent and placed in a rounded white frame under a navigation bar. In form mode a
 * "Finalizar" button is added, and tapping it registers the current order. If form mode has no
 * products, that registration runs straight from the constructor. When registration ends, whether
 * or not it succeeded, the page stack is cleared and a new HomeView is pushed.
 */
using System.Linq;
using App.Components;
using App.Helpers;
using App.UI;
using Data.ViewModel.Mobile;
using Xamarin.Forms;

namespace App.Views.Home {
    public class ProductView : StackLayout {
        public ProductView (bool form = true) {
            // The screen is drawn when products exist or when form is false, which gives a
            // read-only listing. Only form mode with an empty product list skips drawing and
            // registers the order at once. It passes null sender and args, which the handler never
            // reads.
            if (Configuration.Products.Any() || !form)
                DrawScreen (form);
            else ConfirmationButton_Clicked (null, null);
        }

        public void DrawScreen (bool form) {
            BackgroundColor = ColorPalette.ExtraLightGray;
            StackLayout productArea = new StackLayout {
                Margin = 20
            };
            foreach (ProductViewModel p in Configuration.Products) {
                StackLayout productComponent = ProductPickComponent.Create (p, form);
                Frame container = new Frame {
                    HasShadow = false,
                    CornerRadius = 10,
                    Margin = new Thickness (0, 0, 0, 5),
                    Padding = new Thickness (0),
                    BackgroundColor = ColorPalette.White,
                    BorderColor = ColorPalette.ExtraLightGray,
                    Content = productComponent
                };
                productArea.Children.Add (container);
            }

            // The button is created in both modes, but it is added to the layout only when form is
            // true.
            confirmationButton = new Button {
                BackgroundColor = ColorPalette.DarkGreen,
                TextColor = ColorPalette.White,
                Text = "Finalizar",
                WidthRequest = App.ScreenWidth,
                Margin = new Thickness (10, 5, 10, 10)
            };
            confirmationButton.Clicked += ConfirmationButton_Clicked;

            Children.Add (BaseContentPage.Instance.ConfigureNavBar (form ? "Reservar produtos" : "Produtos", true, true, ColorPalette.LightBlue));
            Children.Add (new ScrollView {
                Content = productArea
            });
            if (form) {
                Children.Add (confirmationButton);
            }
        }

        private Button confirmationButton;
        private async void ConfirmationButton_Clicked (object sender, System.EventArgs e) {
            BaseContentPage.Instance.ShowLoading ();
            HttpService.OrderRegisterTask = null;
            if (await HttpService.RegisterOrder ()) {
                // These three steps run only when RegisterOrder returns true: the cached order
                // task and the order stats are reset, orders are downloaded again, and the current
                // order is dropped.
                HttpService.OrderTask = null;
                HttpService.ClientOrdersStats = new RequestStats ();
                App.DownloadOrders (false);
                App.CurrentOrder = null;
                await BaseContentPage.Instance.DisplayAlert ("Sucesso", "O agendamento foi realizado", "Fechar");
            }
            BaseContentPage.Instance.HideLoading ();
            // The page list is replaced with an empty one before HomeView is pushed, so HomeView
            // becomes the only page. This happens even when registration returned false.
            BaseContentPage.Instance.Pages = new System.Collections.Generic.List<View> ();
            BaseContentPage.Instance.PushView (new HomeView ());
        }
    }
}
