/*
 * Edits one service entry of App.CurrentOrder. The constructor creates an OrderServiceViewModel
 * called link, adds it to the order's Services and draws the selectors. Choices flow downward:
 * service, then worker, then date, then hour, then minute. Choosing a service or worker, or
 * changing the date or hour, clears link's times, sets IsCompleted false and raises Completed.
 * Choosing a minute sets Start and End and raises Completed with IsCompleted true. Complete locks
 * the inputs and adds the price to the order total, and OnCancel undoes that and removes the
 * entry. Scroll must be assigned by the host first, because the handlers call ScrollToAsync on it.
 */
using App.Components;
using App.Helpers;
using App.UI;
using Data.ViewModel.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App.Views.Home {
    public class ServiceView : StackLayout {
        /// <summary>
        /// Holds the availability from the last date lookup. Hours are listed from it, and
        /// HourSelected finds that hour's minutes here.
        /// </summary>
        List<AvailableTimeViewModel> times = new List<AvailableTimeViewModel> ();
        OrderSelector services, workers;
        Picker hourPicker, minutePicker;
        DatePicker datePicker;
        Label durationLabel;
        /// <summary>
        /// The same object that sits in App.CurrentOrder.Services, so every change made here is
        /// visible in the order at once.
        /// </summary>
        OrderServiceViewModel link { get; set; }
        Frame frame;
        /// <summary>
        /// Set once Complete has added this entry's price to the order total, so that OnCancel
        /// subtracts it only in that case.
        /// </summary>
        bool OrderValueUpdated;

        public ScrollView Scroll { get; internal set; }
        public bool IsCompleted { get; set; }

        public ServiceView () {
            link = new OrderServiceViewModel ();
            // App.CurrentOrder must already exist when this view is constructed.
            App.CurrentOrder.Services.Add (link);
            DrawScreen ();
            Padding = 10;
        }

        public void DrawScreen () {
            services = OrderSelector.Create ("Selecionar serviço", OnServicesClick);
            workers = OrderSelector.Create ("Selecionar funcionário", OnWorkersClick);
            // The worker selector stays disabled until a service is chosen, because the worker
            // list is filtered by link.Service.WorkerIDs.
            workers.Disable ();

            // MinimumDate keeps past days out. The picker stays disabled until a worker is chosen,
            // because the lookup needs link.Worker.
            datePicker = new DatePicker { MinimumDate = DateTime.Now, Margin = 10, IsEnabled = false };
            datePicker.DateSelected += DateSelected;

            hourPicker = new Picker { IsEnabled = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Title = "Hora" };
            hourPicker.SelectedIndexChanged += HourSelected;

            minutePicker = new Picker { IsEnabled = false, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, Title = "Minuto" };
            minutePicker.SelectedIndexChanged += MinuteSelected;

            durationLabel = new Label { FontSize = 16, FontAttributes = FontAttributes.Italic, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.End, IsVisible = false };

            StackLayout pickers = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness (10, 0),
                Children = {
                    services,
                    workers,
                    new Label { Text = "Selecione uma data e horário", FontSize = 16, HorizontalTextAlignment = TextAlignment.Center, Margin = 5 },
                    datePicker,
                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            new Label{ Text = "Iniciar às:", FontSize = 16, VerticalOptions = LayoutOptions.Center },
                            hourPicker,
                            new Label{ Text = ":", FontSize = 16, VerticalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold },
                            minutePicker
                        }
                    },
                    durationLabel
                }
            };

            Icon close_icon = new Icon { FileName = "close.svg", Color = ColorPalette.RedGmail, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, WidthRequest = 20, HeightRequest = 20, Margin = new Thickness (0) };
            frame = new Frame { HasShadow = false, Padding = new Thickness (10, 5), Margin = new Thickness (0), Content = close_icon, WidthRequest = 40, HeightRequest = 40, HorizontalOptions = LayoutOptions.End };
            frame.GestureRecognizers.Add (new TapGestureRecognizer {
                Command = new Command (OnCancel)
            });

            Children.Add (new StackLayout {
                Children = {
                    frame
                },
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            Children.Add (pickers);
        }

        internal bool Complete () {
            // Returns false and changes nothing unless service, worker, Start and End are all set.
            // A default DateTime marks an unset time.
            if (link.Worker == null || link.Service == null || link.Start == default (DateTime) || link.End == default (DateTime))
                return false;
            // The entry's price is the service value, added to the order total: a value of 50 on a
            // total of 30 gives 80.
            link.TotalPrice = link.Service.Value;
            OrderValueUpdated = true;
            App.CurrentOrder.TotalPrice += link.TotalPrice;

            services.IsEnabled = false;
            workers.IsEnabled = false;
            datePicker.IsEnabled = false;
            hourPicker.IsEnabled = false;
            minutePicker.IsEnabled = false;
            IsCompleted = true;
            services.BorderColor = ColorPalette.LightGray;
            workers.BorderColor = ColorPalette.LightGray;
            return true;
        }

        public event Action Cancel;
        void OnCancel () {
            // The price is subtracted only if Complete had added it. An entry cancelled before
            // completion leaves the total as it was.
            if (OrderValueUpdated)
                App.CurrentOrder.TotalPrice -= link.TotalPrice;
            // The entry is removed only if it is still present in the order's Services.
            if (App.CurrentOrder.Services.Any (d => d == link))
                App.CurrentOrder.Services.Remove (link);
            IsCompleted = false;
            // Cancel is raised after the order has been cleaned up, so subscribers see the order
            // without this entry.
            Cancel?.Invoke ();
        }

        public event Action Completed;
        void Finalizar () {
            IsCompleted = true;
            Completed?.Invoke ();
        }

        private void MinuteSelected (object sender, EventArgs e) {
            if (minutePicker.SelectedIndex > -1 && minutePicker.ItemsSource != null) {
                // Start is midnight of the chosen date plus hour and minute. End adds the service
                // duration, so 14 and 30 with a duration of 45 gives 14:30 to 15:15. The picker
                // items are cast to int.
                link.Start = datePicker.Date.Date.AddHours ((int) hourPicker.SelectedItem).AddMinutes ((int) minutePicker.SelectedItem);
                link.End = datePicker.Date.Date.AddHours ((int) hourPicker.SelectedItem).AddMinutes ((int) minutePicker.SelectedItem).AddMinutes (link.Service.TimeInMinutes);
                link.ClientID = Configuration.Client.ID;
                Finalizar ();
                // The scroll is not awaited. It moves the host scroll to this view's Y position.
                Scroll.ScrollToAsync (0, Y, false);
            }
        }

        private void HourSelected (object sender, EventArgs e) {
            // The guard ignores the -1 index set on resets and an empty source. The same guard in
            // MinuteSelected works the same way.
            if (hourPicker.SelectedIndex > -1 && hourPicker.ItemsSource != null) {
                link.Start = default (DateTime);
                link.End = default (DateTime);
                IsCompleted = false;
                Completed?.Invoke ();
                // The minutes come from the times entry whose Hour matches. The hour list was
                // built from the same times, so a chosen hour has an entry.
                minutePicker.ItemsSource = times.First (d => d.Hour == (int) hourPicker.SelectedItem).Minutes;
                minutePicker.IsEnabled = true;
                // No minute is preselected, so the entry stays incomplete until the user picks
                // one.
                minutePicker.SelectedIndex = -1;
                Scroll.ScrollToAsync (0, Y, false);
            }
        }

        /// <summary>
        /// Also called directly with null arguments after a worker is chosen, and the arguments are
        /// never read.
        /// </summary>
        private async void DateSelected (object sender, DateChangedEventArgs e) {
            link.Start = default (DateTime);
            link.End = default (DateTime);
            minutePicker.ItemsSource = null;
            minutePicker.IsEnabled = false;
            IsCompleted = false;
            Completed?.Invoke ();
            BaseContentPage.Instance.ShowLoading ();
            List<PeriodViewModel> list = new List<PeriodViewModel> ();
            // Each other service in the order blocks its period unless both services can run
            // concurrently and they use different workers. For example, two concurrent-capable
            // services with different workers do not block each other.
            foreach (OrderServiceViewModel order in App.CurrentOrder.Services.Where (d => d != link)) {
                if (!link.Service.CanBePerformedAsync || !order.Service.CanBePerformedAsync || link.Worker.ID == order.Worker.ID)
                    list.Add (new PeriodViewModel (order.Start, order.End));
            }
            DateTime nowDate = DateTime.Now;
            // Today's midnight up to the current minute plus AntecedenceRequiredInMinutes is also
            // blocked. At 10:07:40 with 60 minutes required, 00:00 to 11:07 is blocked, whatever
            // date is picked.
            list.Add (new PeriodViewModel (nowDate.Date, new DateTime (nowDate.Year, nowDate.Month, nowDate.Day, nowDate.Hour, nowDate.Minute, 0).AddMinutes (link.Service.AntecedenceRequiredInMinutes)));
            HttpService.AvailableTimeTask = null;
            times = await HttpService.GetAvailableTimes (Configuration.User.ID, link.Service.ID, link.Worker.ID, datePicker.Date.Date, list);
            // Hours are offered in the order the lookup returned them.
            hourPicker.ItemsSource = (from d in times
                                      select d.Hour).ToList ();
            hourPicker.IsEnabled = true;
            hourPicker.SelectedIndex = -1;
            BaseContentPage.Instance.HideLoading ();
            Scroll.ScrollToAsync (0, Y, false);
        }

        async void OnWorkersClick () {
            // If the worker download has finished, the list opens at once. Otherwise loading is
            // shown while workers download, and the list opens after HttpService.WorkerTask
            // completes.
            if (HttpService.WorkerStats.IsCompleted) {
                _OnWorkersClick ();
            } else {
                BaseContentPage.Instance.ShowLoading ();
                await App.DownloadWorkers (false);
                Task.WaitAll (HttpService.WorkerTask);
                _OnWorkersClick ();
                BaseContentPage.Instance.HideLoading ();
            }
        }
        void _OnWorkersClick () {
            // Only workers whose ID appears in the chosen service's WorkerIDs are offered, which
            // needs link.Service to be set.
            WorkerListView view = new WorkerListView (Configuration.Workers.Where (worker => link.Service.WorkerIDs.Any (serviceWorkerID => serviceWorkerID == worker.ID)));
            view.OnSelected += (worker) => {
                link.Start = default (DateTime);
                link.End = default (DateTime);
                hourPicker.ItemsSource = null;
                minutePicker.ItemsSource = null;
                hourPicker.IsEnabled = false;
                minutePicker.IsEnabled = false;
                IsCompleted = false;
                Completed?.Invoke ();

                workers.Text = worker.Name;
                link.Worker = worker;
                workers.Complete ();
                datePicker.IsEnabled = true;

                #region Recalc
                // The date is reset to today, and availability is reloaded directly for the newly
                // chosen worker.
                datePicker.Date = DateTime.Now;
                DateSelected (null, null);
                Scroll.ScrollToAsync (0, Y, false);
                #endregion
            };
            BaseContentPage.Instance.PushView (view);
        }

        /// <summary>
        /// Works like OnWorkersClick, using the service stats, download and task.
        /// </summary>
        async void OnServicesClick () {
            if (HttpService.ServiceStats.IsCompleted) {
                _OnServicesClick ();
            } else {
                BaseContentPage.Instance.ShowLoading ();
                await App.DownloadServices (false);
                Task.WaitAll (HttpService.ServiceTask);
                _OnServicesClick ();
                BaseContentPage.Instance.HideLoading ();
            }
        }
        void _OnServicesClick () {
            // Passing true makes the list tappable, so its OnSelected event fires.
            ServiceListView view = new ServiceListView (true);
            view.OnSelected += (service) => {
                IsCompleted = false;
                // The worker is cleared because the previous worker may not be allowed for the new
                // service. The worker selector is re-enabled with its placeholder text.
                link.Worker = null;
                link.Start = default (DateTime);
                link.End = default (DateTime);
                hourPicker.ItemsSource = null;
                minutePicker.ItemsSource = null;
                hourPicker.IsEnabled = false;
                minutePicker.IsEnabled = false;
                datePicker.IsEnabled = false;
                Completed?.Invoke ();

                services.Text = service.Name;
                link.Service = service;
                services.Complete ();
                workers.Enable ();
                workers.Text = "Selecionar funcionário";
                durationLabel.IsVisible = true;
                // The duration shown is the service's TimeInMinutes, which also sets how long the
                // booked period lasts.
                durationLabel.Text = $"Duração total de {link.Service.TimeInMinutes} minutos.";

                #region Recalc
                Scroll.ScrollToAsync (0, Y, false);
                #endregion
            };
            BaseContentPage.Instance.PushView (view);
        }
    }
}
