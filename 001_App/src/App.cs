/*
 * Builds the root page, sets the global JSON date format, and on start opens either the login or
 * home view, subscribes to App Center push notifications that open an event page, and begins
 * background downloads. With cascade set, the download methods call each other in a chain, from
 * ads or the client profile through workers, services, products and events to orders. Each
 * download first checks a waiting flag in HttpService and, when a request is already marked
 * waiting, awaits the matching HttpService task instead of storing a new result. Failures anywhere
 * are reported through Error, which adds user and client context before sending the report to
 * HttpService.Error.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using App.Helpers;
using System.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace App
{
    public class App : Application
    {
        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }
        #region [ CONSTRUCTORS ]
        /// <summary>
        /// MainPage is assigned before ShowLoading because both use the same shared BaseContentPage
        /// instance; passing true shows the loading overlay at once.
        /// </summary>
        public App(bool load)
        {
            // Each view model is constructed once and discarded; no instance is kept, so the only
            // effect is running each constructor.
            PreserveViewModels();
            MainPage = Views.BaseContentPage.Instance;
            if (load)
                Views.BaseContentPage.Instance.ShowLoading();

            // Every JsonConvert call that does not pass its own settings uses these, so dates are
            // written to the second, with no fractional seconds and no time zone offset.
            JsonConvert.DefaultSettings = () => 
            new JsonSerializerSettings () {
                Converters = { new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" } }
            };
        }

        private void PreserveViewModels()
        {
            new Data.ViewModel.Mobile.AdsViewModel();
            new Data.ViewModel.Mobile.AvailableTimeRequestViewModel();
            new Data.ViewModel.Mobile.AvailableTimeViewModel();
            new Data.ViewModel.Mobile.ClientOrderServiceViewModel();
            new Data.ViewModel.Mobile.ClientViewModel();
            new Data.ViewModel.Mobile.CustomData();
            new Data.ViewModel.Mobile.EventViewModel();
            new Data.ViewModel.Mobile.GoogleUserViewModel();
            new Data.ViewModel.Mobile.JSONWebToken();
            new Data.ViewModel.Mobile.LoginViewModel();
            new Data.ViewModel.Mobile.NotificationContent();
            new Data.ViewModel.Mobile.NotificationViewModel();
            new Data.ViewModel.Mobile.OrderProductRequestViewModel();
            new Data.ViewModel.Mobile.OrderProductViewModel();
            new Data.ViewModel.Mobile.OrderRequestViewModel();
            new Data.ViewModel.Mobile.OrderServiceRequestViewModel();
            new Data.ViewModel.Mobile.OrderServiceViewModel();
            new Data.ViewModel.Mobile.OrderViewModel();
            // PeriodViewModel has no parameterless constructor here, so it gets two throwaway
            // DateTime values.
            new Data.ViewModel.Mobile.PeriodViewModel(DateTime.Now, DateTime.Now);
            new Data.ViewModel.Mobile.ProductViewModel();
            new Data.ViewModel.Mobile.ServiceViewModel();
            new Data.ViewModel.Mobile.UserViewModel();
            new Data.ViewModel.Mobile.WorkerViewModel();
        }
        #endregion [ CONSTRUCTORS ]

        /// <summary>
        /// Because this is async void, the rethrow in the catch below cannot be awaited by any
        /// caller and escapes to the synchronization context. Only Android sends a logged-out user
        /// to the login view. Every other case opens home and starts the ad chain.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android && !Storage.UserLogedIn)
                    Views.BaseContentPage.Instance.PushView(new Views.Home.LoginView());
                else
                {
                    Views.BaseContentPage.Instance.PushView(new Views.Home.HomeView());
                    // Not awaited: the whole chain from ads to orders runs in the background, and
                    // its exceptions are reported inside each method before surfacing on a task
                    // nobody observes.
                    DownloadAds(true);
                }

                if (!Microsoft.AppCenter.AppCenter.Configured)
                {
                    Microsoft.AppCenter.Push.Push.PushNotificationReceived += async (sender, e) => {
                        // With at most the root page on the stack the event opens directly;
                        // otherwise the user is asked first so the current screen is not replaced
                        // without consent.
                        if (Views.BaseContentPage.Instance.Pages.Count <= 1)
                        {
                            try
                            {
                                Views.BaseContentPage.Instance.ShowLoading();
                                // The notification must carry an eventID key holding Guid text; a
                                // missing key or bad format throws into the catch, which hides the
                                // overlay and reports the error.
                                var eventID = Guid.Parse(e.CustomData["eventID"]);
                                if (Configuration.Events == null)
                                    Configuration.Events = new System.Collections.Generic.List<Data.ViewModel.Mobile.EventViewModel>();
                                if (!Configuration.Events.Any(d => d.ID == eventID))
                                {
                                    Helpers.HttpService.EventTask = null;
                                    var eve = await Helpers.HttpService.GetEvent(eventID);
                                    // A failed fetch gives null, which is not cached; the view
                                    // below then finds no event and throws.
                                    if (eve != null)
                                        Configuration.Events.Add(eve);
                                }
                                Views.BaseContentPage.Instance.PushView(new Views.Home.EventView(eventID));
                                Views.BaseContentPage.Instance.HideLoading();
                            }
                            catch (Exception ex)
                            {
                                Views.BaseContentPage.Instance.HideLoading();
                                await App.Error(ex.Message, ex.StackTrace);
                            }
                        }
                        else
                        {
                            // DisplayAlert returns true only for the first button, "Ver mais
                            // detalhes"; "Voltar" returns false and nothing else happens.
                            var invite = await Views.BaseContentPage.Instance.DisplayAlert("Novo evento", "Um novo evento acabou de ser cadastrado!", "Ver mais detalhes", "Voltar");
                            if (!invite)
                                return;

                            Views.BaseContentPage.Instance.ShowLoading();
                            try
                            {
                                var eventID = Guid.Parse(e.CustomData["eventID"]);
                                Helpers.HttpService.EventTask = null;
                                var eventView = await Helpers.HttpService.GetEvent(eventID);
                                Helpers.HttpService.EventTask = null;
                                // Built here so a failed fetch (null) throws into the catch below.
                                var page = new Views.Home.EventView(eventView);
                                // The add is skipped when the event list was never loaded or
                                // already holds the event. The view still receives the fetched
                                // event directly.
                                if (Configuration.Events?.Any(d => d.ID == eventID) == false)
                                    Configuration.Events.Add(eventView);

                                // The push and the overlay hide are posted to the main thread
                                // because code after the awaits may resume elsewhere.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Views.BaseContentPage.Instance.PushView(page);
                                    Views.BaseContentPage.Instance.HideLoading();
                                });
                            }
                            catch (Exception ex)
                            {
                                Views.BaseContentPage.Instance.HideLoading();
                                await App.Error(ex.Message, ex.StackTrace);
                            }
                        }
                    };
                }
                
                 // Start runs on every OnStart, after the handler is attached, and registers the
                 // Push service alongside App Center.
                 Microsoft.AppCenter.AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET",
                   typeof(Microsoft.AppCenter.Push.Push));
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                // The error is already reported above, so the rethrow only ends startup; the
                // profile download below is then skipped.
                throw e;
            }
            // Runs only when startup succeeded and is not awaited. For a logged-in user its
            // cascade also enters DownloadWorkers, where the waiting flag makes it await the
            // workers request instead of storing a second result.
            DownloadClientSimpleProfile(true);
        }

        /// <summary>
        /// Starts as an empty order so callers can read it before anything is chosen; only code in
        /// this assembly can replace it.
        /// </summary>
        public static Data.ViewModel.Mobile.OrderViewModel CurrentOrder { get; internal set; } = new Data.ViewModel.Mobile.OrderViewModel();

        #region [ DOWNLOAD DATA ]
        /// <summary>
        /// A null Configuration.User throws on reading its ID; like any failure here it is reported
        /// and rethrown, which also stops the cascade.
        /// </summary>
        public static async Task DownloadAds( bool cascade = false)
        {
            try
            {
                if (!HttpService.AdsStats.IsWaiting) {
                    HttpService.AdsStats.IsWaiting = true;
                    Configuration.Ads = await HttpService.GetAds(Configuration.User.ID);
                }
                else
                    await HttpService.AdsTask;

                if (cascade)
                    await DownloadWorkers(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// A logged-out user returns before any request, so nothing after it in the chain runs from
        /// this entry point.
        /// </summary>
        public static async Task DownloadClientSimpleProfile(bool cascade = false)
        {
            try
            {
                if (!Storage.UserLogedIn)
                    return;

                if (!HttpService.ClientSimpleProfileStats.IsWaiting)
                {
                    HttpService.ClientSimpleProfileStats.IsWaiting = true;
                    Configuration.Client = await HttpService.GetClientSimpleProfile();
                }
                else
                    await HttpService.ProfileTask;

                if (cascade)
                    await DownloadWorkers(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        public static async Task DownloadWorkers(bool cascade = false)
        {
            try
            {
                if (!HttpService.WorkerStats.IsWaiting) {
                    HttpService.WorkerStats.IsWaiting = true;
                    Configuration.Workers = await HttpService.GetWorkers(Configuration.User.ID);
                }
                else
                    await HttpService.WorkerTask;

                if (cascade)
                    await DownloadServices(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        public static async Task DownloadServices(bool cascade = false)
        {
            try
            {
                if (!HttpService.ServiceStats.IsWaiting) {
                    HttpService.ServiceStats.IsWaiting = true;
                    Configuration.Services = await HttpService.GetServices(Configuration.User.ID);
                }
                else
                    await HttpService.ServiceTask;

                if (cascade)
                    await DownloadProducts(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        public static async Task DownloadProducts(bool cascade = false)
        {
            try
            {
                if (!HttpService.ProductStats.IsWaiting) {
                    HttpService.ProductStats.IsWaiting = true;
                    Configuration.Products = await HttpService.GetProducts(Configuration.User.ID);
                }
                else
                    await HttpService.ProductTask;

                if (cascade)
                    await DownloadEvents(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        public static async Task DownloadEvents(bool cascade = false)
        {
            try
            {
                if (!HttpService.EventStats.IsWaiting) {
                    HttpService.EventStats.IsWaiting = true;
                    Configuration.Events = await HttpService.GetEvents(Configuration.User.ID);
                }
                else
                    await HttpService.EventsTask;

                if (cascade)
                    await DownloadOrders(cascade);
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Last link of the chain: cascade is accepted but not used.
        /// </summary>
        public static async Task DownloadOrders(bool cascade = false)
        {
            try
            {
                // A logged-out user gets no order list; Configuration.OrderServices keeps its
                // previous value.
                if (!Storage.UserLogedIn)
                    return;

                if (!HttpService.ClientOrdersStats.IsWaiting) {
                    HttpService.ClientOrdersStats.IsWaiting = true;
                    // Orders are stored sorted by Start, earliest first; a null response makes
                    // OrderBy throw, which is reported and rethrown.
                    Configuration.OrderServices = (await HttpService.GetClientOrders()).OrderBy(d => d.Start).ToList();
                }
                else
                    await HttpService.OrderTask;
            }
            catch (Exception e)
            {
                await App.Error(e.Message, e.StackTrace);
                throw e;
            }
        }
        #endregion

        /// <summary>
        /// Callers pass the exception message as error and the stack trace as message, so Details
        /// starts with the stack trace. The returned task is HttpService.Error's own, so a failed
        /// report surfaces to whoever awaits it.
        /// </summary>
        public static Task Error(string error, string message)
        {
            var err = new Data.ViewModel.Mobile.ErrorViewModel
            {
                Error = error,
                Details = message
            };

            try {
                // When Configuration.User is null the user field holds the lookup failure instead
                // of a name, so the report still says why no user is shown.
                err.User = Configuration.User.Name;
            } catch (Exception e) {
                err.User = "Error - " + e.Message + " </br>\r\n " + e.StackTrace;
            }

            try {
                err.Client = Configuration.Client.Name;
            } catch (Exception e) {
                try {
                    // The token itself never enters the report: a present token gives a
                    // placeholder, an empty one gives an empty string.
                    err.Client = string.IsNullOrEmpty(Storage.Token.AccessToken) ? string.Empty : "[token redacted]";
                }catch (Exception ep) {
                    // If reading the token throws too, both failures go into the user field,
                    // replacing what was set above, and the client field stays unset.
                    err.User = "</br>TOKEN :\r\n </br> Error1 - " + e.Message + " </br>\r\n " + e.StackTrace + " </br>\r\n </br> Error 2 - </br> " + ep.Message + "  </br> \r\n " + ep.StackTrace;
                }
            }

            // User and client are appended to Details with HTML breaks, so the report body carries
            // them even if the separate fields are not shown.
            err.Details += "</br> USER </br> \r\n " + err.User;
            err.Details += "</br> CLIENT </br>\r\n " + err.Client;
            return HttpService.Error(err);
        }
    }
}
