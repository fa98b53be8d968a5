/*
 * Builds a profile screen that shows the client's fidelity points and a history of the orders held
 * in Configuration, with upcoming orders listed first. DrawScreen reads
 * Configuration.OrderServices, Workers, Services and Client, turns each order into an
 * OrderServiceViewModel and lets ServiceClientComponent render the body of each card. Orders that
 * have not started yet get a cancel button. Its handler calls HttpService, and on success it
 * removes both the card and the matching Configuration entry so the screen and the stored list
 * stay in step.
 */
using App.Components;
using App.Helpers;
using Data.Model;
using Data.ViewModel.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class HistoryView : StackLayout
    {
        public HistoryView()
        {
            // Any exception while building the screen pops this view through BaseContentPage, so a
            // half-drawn view is not left on screen.
            try
            {
                DrawScreen();
            }
            catch (Exception)
            {
                BaseContentPage.Instance.PopView();
            }
        }

        public void DrawScreen()
        {
            // The time is read once, so the split below into upcoming and past orders uses one
            // cut-off for every order.
            var date = DateTime.Now;
            // Clearing first lets DrawScreen be called again to rebuild the screen without
            // stacking duplicate children.
            Children.Clear();

            var navbar = BaseContentPage.Instance.ConfigureNavBar("Meu perfil", true, true, UI.ColorPalette.LightBlue);

            this.BackgroundColor = UI.ColorPalette.ExtraLightGray;
            var content = new StackLayout
            {
                Children = { navbar },
                Padding = new Thickness(10, 0, 10, 10)
            };
            var scroll = new ScrollView { Content = content, Padding = new Thickness(0, 5) };

            var pointsCard = new Frame
            {
                Margin = new Thickness(10),
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(0)
            };

            pointsCard.Content = new StackLayout
            {
                Padding = new Thickness(15),
                Children =
                {
                    new Label(){
                      Text = "Meus pontos de fidelidade:",
                      TextColor = UI.ColorPalette.DarkGreen,
                      FontAttributes = FontAttributes.Bold,
                      FontSize = 16,
                      HorizontalOptions = LayoutOptions.FillAndExpand,
                      HorizontalTextAlignment = TextAlignment.Center,
                      VerticalTextAlignment = TextAlignment.Center
                  },
                  new Label(){
                      Text = Configuration.Client.FidelityPoints.ToString(),
                      TextColor = UI.ColorPalette.Gray,
                      FontSize = 16,
                      HorizontalOptions = LayoutOptions.CenterAndExpand,
                      HorizontalTextAlignment = TextAlignment.Center,
                      VerticalOptions = LayoutOptions.Center
                  }
                }
            };

            content.Children.Add(pointsCard);
            content.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Histórico",
                FontSize = 16,
                TextColor = UI.ColorPalette.Gray,
                Margin = new Thickness(15)
            });

            // Upcoming orders come first, soonest first, then past ones, newest first. An order
            // starting exactly at date counts as past. With date 10:00 and starts at 8:00, 9:00,
            // 11:00 and 12:00, the list becomes 11:00, 12:00, 9:00, 8:00.
            var list = Configuration.OrderServices.Where(d => d.Start > date).OrderBy(d => d.Start).ToList();
            list.AddRange(Configuration.OrderServices.Where(d => d.Start <= date).OrderByDescending(d => d.Start));

            // Orders whose worker or service is not found in Configuration are dropped, so the
            // FirstOrDefault lookups below always find a match. The query is lazy and runs when
            // the foreach enumerates it.
            IEnumerable<OrderServiceViewModel> orders = list.Where(d => Configuration.Workers.Any(e => e.ID == d.WorkerID) && Configuration.Services.Any(e => e.ID == d.ServiceID)).Select(data => new OrderServiceViewModel
            {
                ID = data.OrderServiceID,
                ClientID = Configuration.Client.ID,
                ClientName = Configuration.Client.Name,
                End = data.End,
                Start = data.Start,
                Service = Configuration.Services.FirstOrDefault(service => service.ID == data.ServiceID),
                Worker = Configuration.Workers.FirstOrDefault(worker => worker.ID == data.WorkerID),
                TotalPrice = data.Value,
                TotalPriceFidelityPoints = data.ValueFidelity,
                TotalFidelityPointsReceived = data.FidelityPointsReceived
            });

            foreach (var order in orders)
            {

                var card = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 25),
                    CornerRadius = 10,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    BackgroundColor = UI.ColorPalette.Gray,
                    BorderColor = UI.ColorPalette.ExtraLightGray
                };

                var cardContent = ServiceClientComponent.Create(order);
                // This check reads the current time again instead of using date, so it is
                // evaluated per order while the loop runs.
                if (order.Start > DateTime.Now)
                {
                    var cancelButton = new Button
                    {
                        BackgroundColor = UI.ColorPalette.Red,
                        TextColor = UI.ColorPalette.White,
                        Text = "Cancelar agendamento",
                        WidthRequest = App.ScreenWidth,
                        Margin = new Thickness(10, 5, 10, 10)
                    };

                    // The handler captures this order and its card. When CancelOrder returns true,
                    // it removes the card from the list and the order from
                    // Configuration.OrderServices by OrderServiceID. When it returns false, the
                    // card stays. In both cases the loading overlay is then hidden.
                    cancelButton.Clicked += async (object sender, EventArgs e) =>
                    {
                        BaseContentPage.Instance.ShowLoading();
                        HttpService.CancelOrderTask = null;
                        if (await HttpService.CancelOrder(order.ID))
                        {
                            content.Children.Remove(card);
                            Configuration.OrderServices.Remove(Configuration.OrderServices.FirstOrDefault(d => d.OrderServiceID == order.ID));
                            await BaseContentPage.Instance.DisplayAlert("Sucesso", "Agendamento cancelado com sucesso.", "Fechar");
                        }
                        BaseContentPage.Instance.HideLoading();
                    };

                    cardContent.Children.Add(cancelButton);
                }

                card.Content = cardContent;

                content.Children.Add(card);
                
            }

            this.Children.Add(navbar);
            this.Children.Add(scroll);

            // Resets the scroll position to the top without animation. The returned task is not
            // awaited.
            scroll.ScrollToAsync(0, 0, false);
        }
    }
}
