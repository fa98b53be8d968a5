/*
 * Wraps the app's REST calls over one shared HttpClient. Each public method caches its Task in a
 * static property: the first call starts the request on the thread pool and stores the task. Every
 * later call returns that stored task until something assigns null to the property, even if the
 * arguments differ. Most failures become an empty list or null instead of an exception. Several
 * methods read Configuration, App.CurrentOrder or Storage.Token when the task runs. Show and
 * CancelOrder send error alerts to the UI thread through BaseContentPage.Instance.
 */
using System;
using System.Linq;
using System.Net.Http;
using Data.ViewModel.Mobile;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Xamarin.Forms;
using App.Views;

namespace App.Helpers
{
    public static class HttpService
    {
        /// <summary>
        /// One client instance is reused for every request, so its settings apply to all of them.
        /// </summary>
        public static HttpClient Client { get; set; } = new HttpClient();
        public static string BaseURI { get; set; } = "https://203.0.113.10/api";
        /// <summary>
        /// A null task means no request has started yet; a non-null task, running or finished, is
        /// handed back as is.
        /// </summary>
        public static Task<List<EventViewModel>> EventsTask { get; set; } = null;
        public static Task<List<AdsViewModel>> AdsTask { get; set; } = null;
        /// <summary>
        /// Each RequestStats pairs two flags with an endpoint; nothing in this class reads or
        /// writes them.
        /// </summary>
        public static RequestStats AdsStats { get; set; } = new RequestStats();
        public static Task<EventViewModel> EventTask { get; set; } = null;
        public static RequestStats EventStats { get; set; } = new RequestStats();
        public static Task<List<WorkerViewModel>> WorkerTask { get; set; } = null;
        public static RequestStats WorkerStats { get; set; } = new RequestStats();
        public static Task<List<ServiceViewModel>> ServiceTask { get; set; } = null;
        public static RequestStats ServiceStats { get; set; } = new RequestStats();
        public static Task<List<ProductViewModel>> ProductTask { get; set; } = null;
        public static RequestStats ProductStats { get; set; } = new RequestStats();

        public static Task<ClientViewModel> ProfileTask { get; set; } = null;
        public static RequestStats ClientSimpleProfileStats { get; set; } = new RequestStats();

        public static Task<List<ClientOrderServiceViewModel>> OrderTask { get; set; } = null;
        public static RequestStats ClientOrdersStats { get; set; } = new RequestStats();

        public static Task<List<AvailableTimeViewModel>> AvailableTimeTask { get; set; } = null;
        public static Task<bool> OrderRegisterTask { get; set; } = null;
        public static Task<bool> CancelOrderTask { get; set; } = null;

        public static Task<JSONWebToken> LoginTask { get; set; } = null;
        public static Task<JSONWebToken> RegisterTask { get; set; } = null;
        public static Task<JSONWebToken> LoginFacebookTask { get; set; } = null;

        /// <summary>
        /// Returns the cached ads task if there is one. Otherwise it starts a GET on the user's ads
        /// path and caches that task. A failed status or any exception gives an empty list.
        /// </summary>
        public static Task<List<AdsViewModel>> GetAds(Guid userID)
        {
            if (AdsTask != null)
                return AdsTask;
            // Task.Run keeps the network work off the caller's thread, and the task is stored
            // before it finishes, so a second call made while it runs gets the same task.
            AdsTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{userID}/ads");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        // Newtonsoft returns null for a body of literal "null", so callers can
                        // still get null here despite the empty-list fallbacks.
                        return JsonConvert.DeserializeObject<List<AdsViewModel>>(result);
                    }
                    else
                        return new List<AdsViewModel>();
                }
                catch (Exception)
                {
                    return new List<AdsViewModel>();
                }
            });
            return AdsTask;
        }

        /// <summary>
        /// Same cached pattern as GetAds, with one difference: a non-success status gives null,
        /// while an exception gives an empty list, so callers must handle both.
        /// </summary>
        public static Task<List<EventViewModel>> GetEvents(Guid userID)
        {
            if (EventsTask != null)
                return EventsTask;
            EventsTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{userID}/events");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<List<EventViewModel>>(result);
                    }
                    else
                        return null;
                }
                catch (Exception)
                {
                    return new List<EventViewModel>();
                }
            });
            return EventsTask;
        }

        /// <summary>
        /// The cache ignores eventID, so once any event is fetched, a request for another ID
        /// returns the first event's task. The user part of the path comes from
        /// Configuration.User.ID, not from a parameter.
        /// </summary>
        internal static Task<EventViewModel> GetEvent(Guid eventID)
        {
            if (EventTask != null)
                return EventTask;
            EventTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{Configuration.User.ID}/events/{eventID}");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<EventViewModel>(result);
                    }
                    else
                        return null;
                }
                catch (Exception)
                {
                    return null;
                }
            });
            return EventTask;
        }

        /// <summary>
        /// The inner try catches only JSON deserialization errors, and the outer try catches
        /// network errors. Every failure path gives an empty worker list.
        /// </summary>
        public static Task<List<WorkerViewModel>> GetWorkers(Guid userID)
        {
            if (WorkerTask != null)
                return WorkerTask;
            WorkerTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{userID}/workers");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        try
                        {
                            return JsonConvert.DeserializeObject<List<WorkerViewModel>>(result);

                        }
                        catch (Exception)
                        {
                            return new List<WorkerViewModel>();
                        }
                    }
                    else
                        return new List<WorkerViewModel>();
                }
                catch (Exception)
                {
                    return new List<WorkerViewModel>();
                }
            });
            return WorkerTask;
        }

        /// <summary>
        /// Same structure as GetWorkers for the services path: an empty list on a bad status, an
        /// unparsable body or any exception.
        /// </summary>
        public static Task<List<ServiceViewModel>> GetServices(Guid userID)
        {
            if (ServiceTask != null)
                return ServiceTask;
            ServiceTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{userID}/services");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        try
                        {
                            return JsonConvert.DeserializeObject<List<ServiceViewModel>>(result);

                        }
                        catch (Exception)
                        {
                            return new List<ServiceViewModel>();
                        }
                    }
                    else
                        return new List<ServiceViewModel>();
                }
                catch (Exception)
                {
                    return new List<ServiceViewModel>();
                }
            });
            return ServiceTask;
        }

        /// <summary>
        /// Same structure as GetWorkers for the products path; only a successful, parsable response
        /// gives a non-empty list.
        /// </summary>
        public static Task<List<ProductViewModel>> GetProducts(Guid userID)
        {
            if (ProductTask != null)
                return ProductTask;
            ProductTask = Task.Run(async () =>
            {
                try
                {
                    var response = await Client.GetAsync($"{BaseURI}/user/{userID}/products");
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        try
                        {
                            return JsonConvert.DeserializeObject<List<ProductViewModel>>(result);
                        }
                        catch (Exception)
                        {
                            return new List<ProductViewModel>();
                        }
                    }
                    else
                        return new List<ProductViewModel>();
                }
                catch (Exception)
                {
                    return new List<ProductViewModel>();
                }
            });
            return ProductTask;
        }

        /// <summary>
        /// Fetches the signed-in client's profile with a bearer token. If Storage.Token is null,
        /// reading AccessToken throws NullReferenceException inside the try, so the task gives null
        /// instead of sending an unauthenticated request.
        /// </summary>
        public static Task<ClientViewModel> GetClientSimpleProfile()
        {
            if (ProfileTask != null)
                return ProfileTask;
            ProfileTask = Task.Run(async () =>
            {
                try
                {
                    // A per-request message is used so the Authorization header is not set on the
                    // shared client's default headers. The using block disposes the message after
                    // the response is read.
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, BaseURI + $"/client/profile"))
                    {
                        requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Storage.Token.AccessToken);

                        HttpResponseMessage response = await Client.SendAsync(requestMessage);
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsStringAsync();
                            try
                            {
                                return JsonConvert.DeserializeObject<ClientViewModel>(result);

                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                        else
                            return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            });
            return ProfileTask;
        }

        /// <summary>
        /// Same bearer-token flow as GetClientSimpleProfile, but every failure gives an empty order
        /// list instead of null.
        /// </summary>
        public static Task<List<ClientOrderServiceViewModel>> GetClientOrders()
        {
            if (OrderTask != null)
                return OrderTask;
            OrderTask = Task.Run(async () =>
            {
                try
                {
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, BaseURI + $"/client/order"))
                    {
                        requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Storage.Token.AccessToken);

                        HttpResponseMessage response = await Client.SendAsync(requestMessage);
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsStringAsync();
                            try
                            {
                                return JsonConvert.DeserializeObject<List<ClientOrderServiceViewModel>>(result);
                            }
                            catch (Exception)
                            {
                                return new List<ClientOrderServiceViewModel>();
                            }
                        }
                        else
                            return new List<ClientOrderServiceViewModel>();
                    }
                }
                catch (Exception)
                {
                    return new List<ClientOrderServiceViewModel>();
                }
            });
            return OrderTask;
        }

        /// <summary>
        /// POSTs a JSON query for the free slots of one service and worker on one day. Periods
        /// already taken are sent as PeriodsToIgnore so the server leaves them out. The result is
        /// cached regardless of the arguments, just like the GET methods.
        /// </summary>
        public static Task<List<AvailableTimeViewModel>> GetAvailableTimes(Guid userID, Guid serviceID, Guid workerID, DateTime day, List<PeriodViewModel> periodsBeingUsed)
        {
            if (AvailableTimeTask != null)
                return AvailableTimeTask;
            AvailableTimeTask = Task.Run(async () =>
            {
                try
                {
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + $"/user/times"))
                    {
                        // ClientID is read from Configuration.Client.ID when the task runs, not
                        // when the method is called.
                        var request = JsonConvert.SerializeObject(new AvailableTimeRequestViewModel()
                        {
                            ClientID = Configuration.Client.ID,
                            Day = day,
                            PeriodsToIgnore = periodsBeingUsed,
                            ServiceID = serviceID,
                            UserID = userID,
                            WorkerID = workerID
                        });
                        requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                        var response = await Client.SendAsync(requestMessage);
                        // The body is read before the status check, so a failing response is still
                        // fully read before the empty list is returned.
                        var result = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                return JsonConvert.DeserializeObject<List<AvailableTimeViewModel>>(result);
                            }
                            catch (Exception)
                            {
                                return new List<AvailableTimeViewModel>();
                            }
                        }
                        else
                            return new List<AvailableTimeViewModel>();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are reported through App.Error before the empty list is returned;
                    // the await keeps that report inside this task.
                    await App.Error(ex.Message,ex.StackTrace);
                    return new List<AvailableTimeViewModel>();
                }
            });
            return AvailableTimeTask;
        }

        /// <summary>
        /// Sends the social login identity together with the app's user ID, and gives the parsed
        /// token on success. A non-success status shows the server's raw body in an alert and gives
        /// null. An exception is reported and then rethrown, so the cached task ends faulted.
        /// </summary>
        internal static Task<JSONWebToken> LoginFacebook(string id, string name, string email, Guid userID)
        {
            if (LoginFacebookTask != null)
                return LoginFacebookTask;
            LoginFacebookTask = Task.Run(async () =>
            {
                try
                {
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + $"/user/login/facebook"))
                    {
                        var request = JsonConvert.SerializeObject(new LoginViewModel()
                        {
                            UserID = userID,
                            Email = email,
                            MediaID = id,
                            Name = name
                        });
                        requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                        var response = await Client.SendAsync(requestMessage);
                        var result = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            try
                            {
                                return JsonConvert.DeserializeObject<JSONWebToken>(result);
                            }
                            catch (Exception)
                            {
                                return null;
                            }
                        }
                        else
                        {

                            Show("Erro", result);
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    await App.Error(ex.Message,ex.StackTrace);
                    // Rethrowing leaves this task faulted in LoginFacebookTask. Later calls get
                    // the same faulted task until the property is set to null.
                    throw;
                }
            });
            return LoginFacebookTask;
        }
        /// <summary>
        /// Posts an error report. It is not cached, so every call sends a new request. Every
        /// exception is swallowed so that reporting an error can never raise another one.
        /// </summary>
        internal static async Task Error(ErrorViewModel model)
        {
            try
            {
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + $"/user/error"))
                {
                    var request = JsonConvert.SerializeObject(model);
                    requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                    await Client.SendAsync(requestMessage);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns App.CurrentOrder into one request holding both products and services. It gives
        /// true only on a success status; a server error shows the response body and gives false.
        /// </summary>
        public static Task<bool> RegisterOrder()
        {
            if (OrderRegisterTask != null)
                return OrderRegisterTask;
            OrderRegisterTask = Task.Run(async () =>
            {
                try
                {
                    using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + $"/user/order"))
                    {
                        var request = JsonConvert.SerializeObject(new OrderRequestViewModel()
                        {
                            ClientID = Configuration.Client.ID,
                            UserID = Configuration.User.ID,
                            Products = App.CurrentOrder.Products.Select(d => new OrderProductRequestViewModel()
                            {
                                ProductID = d.Product.ID,
                                Quantity = d.Quantity,
                                TotalPrice = d.TotalPrice
                            }),
                            Services = App.CurrentOrder.Services.Select(d => new OrderServiceRequestViewModel()
                            {
                                WorkerID = d.Worker.ID,
                                End = d.End,
                                ServiceID = d.Service.ID,
                                Start = d.Start,
                                TotalPrice = d.Service.Value
                            })
                        });
                        requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                        var response = await Client.SendAsync(requestMessage);
                        var result = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            return true;
                        }
                        else
                        {
                            Show("Erro", result);
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    await App.Error(ex.Message,ex.StackTrace);
                    return false;
                }
            });
            return OrderRegisterTask;
        }


        /// <summary>
        /// DELETEs the order by id. This method has no try/catch, so a network exception faults the
        /// cached task instead of giving false. A failed status shows a fixed message on the main
        /// thread and gives false.
        /// </summary>
        public static Task<bool> CancelOrder(Guid id)
        {
            if (CancelOrderTask != null)
                return CancelOrderTask;
            CancelOrderTask = Task.Run(async () =>
            {
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Delete, $"{BaseURI}/user/order/{id}"))
                {
                    var response = await Client.SendAsync(requestMessage);
                    var result = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {
                        // DisplayAlert must run on the UI thread, but this code runs on a
                        // thread-pool thread inside Task.Run.
                        Device.BeginInvokeOnMainThread(async () =>
                            await BaseContentPage.Instance.DisplayAlert("Erro", $"Ocorreu um erro no cancelamento do agendamento, tente novamente mais tarde.", "Cancelar"));
                        return false;
                    }
                }
            });
            return CancelOrderTask;
        }

        /// <summary>
        /// Registers an account and gives the issued token. The response body is read only on
        /// success, and a failure status gives null without an alert. Exceptions are not caught, so
        /// they fault the cached RegisterTask.
        /// </summary>
        public static Task<JSONWebToken> Register(string email, string password, string name, Guid UserID)
        {
            if (RegisterTask != null)
                return RegisterTask;
            RegisterTask = Task.Run(async () =>
            {
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + "/user/register"))
                {
                    var request = JsonConvert.SerializeObject(new LoginViewModel()
                    {
                        UserID = UserID,
                        Email = email,
                        Name = name,
                        Password = password
                    });
                    requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await Client.SendAsync(requestMessage);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStringAsync();
                        try
                        {
                            return JsonConvert.DeserializeObject<JSONWebToken>(result);
                        }
                        catch (Exception)
                        {
                            return null;
                        }

                    }
                    else
                        return null;
                }
            });
            return RegisterTask;
        }

        /// <summary>
        /// Posts the email, password and app user ID, and gives the token. A failure status shows
        /// the server's body as the alert text. An unparsable success body shows a generic message;
        /// both give null. Exceptions fault the cached task.
        /// </summary>
        public static Task<JSONWebToken> Login(string email, string password, Guid UserID)
        {
            if (LoginTask != null)
                return LoginTask;
            LoginTask = Task.Run(async () =>
            {
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Post, BaseURI + "/user/login"))
                {
                    var request = JsonConvert.SerializeObject(new LoginViewModel()
                    {
                        UserID = UserID,
                        Email = email,
                        Password = password
                    });
                    requestMessage.Content = new StringContent(request, System.Text.Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await Client.SendAsync(requestMessage);
                    var result = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<JSONWebToken>(result);
                        }
                        catch (Exception)
                        {
                            Show("Erro", "Ocorreu um erro na comunicação com o servidor, tente novamente mais tarde.");
                            return null;
                        }
                    }
                    else
                    {
                        Show("Erro", result);
                        return null;
                    }
                }
            });
            return LoginTask;
        }

        /// <summary>
        /// Queues the alert on the UI thread and returns at once, so callers do not wait for the
        /// user to close it.
        /// </summary>
        static void Show(string title, string desc)
        {
            Device.BeginInvokeOnMainThread(async () => await BaseContentPage.Instance.DisplayAlert(title, desc, "Fechar"));
        }
    }
    /// <summary>
    /// A pair of flags kept per request; they have no logic of their own.
    /// </summary>
    public class RequestStats
    {
        public bool IsWaiting { get; set; }
        public bool IsCompleted { get; set; }

    }

}
