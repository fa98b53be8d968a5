/*
 * Hosts the app's single page, which swaps plain views in and out of one Grid cell instead of
 * navigating between pages, keeping its own back stack in Pages. Views are overlaid in that cell
 * in order: the current view, an optional ad banner, and a popup container that sits on top. A
 * slide-out menu built once in the constructor shows a different set of entries depending on
 * Storage.UserLogedIn, and UpdateMenu rebuilds those entries whenever LoginEvent fires. Login,
 * register and the menu actions wait for HttpService tasks, or start them through App, before
 * pushing a view, showing the loading popup while they wait. ModalView is the full-screen slide
 * view used as the base for the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Helpers;
using App.UI;
using SlideOverKit;
using Xamarin.Forms;
using App.Components;
using App.Views.Home;

namespace App.Views
{
    public class BaseContentPage : MenuContainerPage
    {
        /// <summary>
        /// Built lazily by the Instance getter on first access; a page constructed directly with
        /// new is a separate object and is not stored here.
        /// </summary>
        static BaseContentPage instance = null;

        public static BaseContentPage Instance
        {
            get
            {
                if (instance == null)
                    instance = new BaseContentPage();

                return instance;
            }
        }

        public List<View> Pages { get; set; }
        public List<View> Modals { get; set; }

        /// <summary>
        /// Kept between Content assignments so one Banner is reused across views and only rebuilt
        /// after it has been set back to null.
        /// </summary>
        Components.Banner Banner;

        View content;
        /// <summary>
        /// Hides the base Content with a setter only, so the Grid made in the constructor stays the
        /// page's real content and every view, banner and popup goes into its single cell. There is
        /// no getter, so reading Content on this type reads the Grid.
        /// </summary>
        public new View Content
        {
            set
            {
                var grid = base.Content as Grid;

                // The previous view is taken out before the new one is added so the cell holds
                // only one page view at a time.
                if (content != null && grid.Children.Any(child => child == content))
                    grid.Children.Remove(content);

                content = value;

                grid.Children.Add(content, 0, 0);

                // A banner is shown only after the ads request has completed and at least one ad
                // exists, and never over EventView or HomeView.
                if (HttpService.AdsStats.IsCompleted && Configuration.Ads.Any() && content.GetType() != typeof(EventView) && content.GetType() != typeof(HomeView))
                {
                    if (Banner == null)
                    {
                        // The first ad only seeds the constructor; a random ad is assigned below
                        // on every Content change anyway.
                        Banner = new Components.Banner(Configuration.Ads[0])
                        {
                            HeightRequest = App.ScreenHeight / 10,
                            Padding = new Thickness(0),
                            Margin = new Thickness(0),
                            VerticalOptions = LayoutOptions.EndAndExpand
                        };
                    }

                    // The banner is added after the view, so it draws above it. Its EndAndExpand
                    // option pins it to the bottom of the shared cell.
                    grid.Children.Add(Banner, 0, 0);
                    // The bottom margin matches the banner's height so the view's lower edge is
                    // not hidden; with ScreenHeight 800 both are 80.
                    content.Margin = new Thickness(0, 0, 0, App.ScreenHeight / 10);

                    var ads = Configuration.Ads.ToList();
                    // Next's upper bound is exclusive, so with 3 ads the index is 0, 1 or 2.
                    Banner.Ads = ads[Random.Next(0, ads.Count)];

                    Banner.Draw();
                }
                else
                {
                    if (content.GetType() != typeof(EventView) || content.GetType() != typeof(HomeView))
                    {
                        // Setting Banner to null makes the next qualifying view build a fresh
                        // banner.
                        if (Banner != null)
                        {
                            if (grid.Children.Any(d => d == Banner))
                                grid.Children.Remove(Banner);

                            Banner = null;
                        }
                    }
                }
            }
        }

        Random Random { get { return _Random; } }
        private Random _Random = new Random();

        public StackLayout PopupContainer { get; set; }

        /// <summary>
        /// Created once and reused by every ShowLoading call, so only one loading view exists.
        /// </summary>
        LoadingView loading = new LoadingView();

        // Set by ShowPopup and cleared by HidePopup: a popup whose showing is still queued is not
        // shown once it has been hidden, as when the awaited work was already done.
        bool popupWanted;

        /// <summary>
        /// Sets up the one-cell Grid that the Content setter and ShowPopup depend on, then builds
        /// the menu. Subscribing UpdateMenu to LoginEvent first is harmless because the event is
        /// raised only through OnLogin.
        /// </summary>
        public BaseContentPage()
        {
            try
            {
                LoginEvent += UpdateMenu;

                NavigationPage.SetHasNavigationBar(this, false);
                BackgroundColor = ColorPalette.White;

                Pages = new List<View>();
                Modals = new List<View>();

                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                base.Content = grid;
                PopupContainer = new StackLayout();
                ConfigureMenu();
            }
            catch (Exception ex)
            {
                // Any exception is reported through App.Error and the page is left as far as it
                // was built.
                App.Error(ex.Message, ex.StackTrace);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        StackLayout menuBodyContent;
        StackLayout servicesButton;
        StackLayout productsButton;
        StackLayout profileButton;
        StackLayout loginButton;
        StackLayout logoutButton;
        /// <summary>
        /// The five login-dependent entries are kept in fields so UpdateMenu can remove and re-add
        /// the same instances. The fixed entries are built inline and never change.
        /// </summary>
        void ConfigureMenu()
        {
            var closeButton = new Icon
            {
                FileName = "close.svg",
                Color = ColorPalette.White,
                HorizontalOptions = LayoutOptions.End,
                Margin = 20,
                WidthRequest = 30,
                HeightRequest = 30,
            };

            closeButton.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(HideMenu)
            });

            servicesButton = GetItemList("service.svg", "Nossos serviços", Services, true);
            productsButton = GetItemList("product.svg", "Nossos produtos", Products, true);

            profileButton = GetItemList("profile.svg", "Meu perfil", Profile, true);
            loginButton = GetItemList("login.svg", "Login", Login, true);
            logoutButton = GetItemList("logout.svg", "Logout", Logout, true);

            menuBodyContent = new StackLayout
            {
                Margin = new Thickness(0, App.ScreenHeight / 12, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label {Text = "Menu", TextColor = ColorPalette.White, FontAttributes = FontAttributes.Bold, FontSize = 18, HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(0,0,0,10)},
                    new Label { Margin = new Thickness(30,0,0,20), HeightRequest = 3, BackgroundColor = ColorPalette.White},
                    GetItemList("calendar.svg", "Fazer agendamento", Agendamento, true),
                    GetItemList("instagram.svg", "Instagram", Instagram, true),
                    GetItemList("placeholder.svg", "Como chegar", HowToArrive, true),
                    GetItemList("event.svg", "Eventos e promoções", OpenEvents, true),
                }
            };

            // Must run after menuBodyContent exists, because UpdateMenu adds the login-dependent
            // entries to it.
            UpdateMenu();

            var menuBackground = new StackLayout
            {
                BackgroundColor = ColorPalette.BlackBoldSemiTransparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = App.ScreenHeight,
                Children =
                {
                    closeButton,
                    menuBodyContent,
                }
            };

            var grid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // The menu panel is three quarters of the screen wide and full height,
                        // sized in absolute units from App's screen metrics.
                        Width  = new GridLength(App.ScreenWidth * 0.75)
                    }
                },
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height  = new GridLength(App.ScreenHeight)
                    }
                },
            };

            grid.Children.Add(menuBackground, 0, 0);

            // SlideMenu comes from SlideOverKit's MenuContainerPage. Setting the orientation here
            // overrides the BottomToTop default that ModalView's constructor sets, so this menu
            // slides in from the right.
            SlideMenu = new ModalView
            {
                MenuOrientations = MenuOrientation.RightToLeft,
                WidthRequest = App.ScreenWidth * 0.75,
                HeightRequest = App.ScreenHeight,
                AnimationDurationMillisecond = 500,
                BackgroundViewColor = ColorPalette.Transparent,
                Content = grid,
            };
        }

        /// <summary>
        /// Removes all five entries first, so calling this repeatedly never duplicates them.
        /// Removing an entry that is not present does nothing. The chosen entries are appended
        /// after the fixed entries, in the order shown.
        /// </summary>
        void UpdateMenu()
        {
            menuBodyContent.Children.Remove(servicesButton);
            menuBodyContent.Children.Remove(productsButton);
            menuBodyContent.Children.Remove(profileButton);
            menuBodyContent.Children.Remove(logoutButton);
            menuBodyContent.Children.Remove(loginButton);

            if (Storage.UserLogedIn)
            {
                menuBodyContent.Children.Add(profileButton);
                menuBodyContent.Children.Add(logoutButton);
            }
            else
            {
                menuBodyContent.Children.Add(servicesButton);
                menuBodyContent.Children.Add(productsButton);
                menuBodyContent.Children.Add(loginButton);
            }
        }

        public event Action LoginEvent;
        /// <summary>
        /// Raises LoginEvent, which refreshes the menu and can run a one-time continuation
        /// registered by ShowAppointmentView.
        /// </summary>
        public void OnLogin()
        {
            LoginEvent?.Invoke();
        }

        public CustomNavBar ConfigureNavBar(string title = "", bool showBackButton = false, bool showMenuButton = false, Color? color = null)
        {
            // Color is a struct, not a compile-time constant, so it cannot be a parameter default;
            // null stands for "transparent".
            if (color == null)
                color = ColorPalette.Transparent;

            var navBar = new CustomNavBar(showBackButton, title, showMenuButton, (Color)color);

            navBar.BackButtonClicked += () =>
            {
                // The nav bar's back arrow follows the same path as the hardware back key, popping
                // one view from Pages.
                OnBackButtonPressed();
            };
            navBar.MenuButtonClicked += ShowMenu;

            return navBar;
        }

        /// <summary>
        /// Builds one menu row: an icon and an upper-cased bold label. When visible is false, both
        /// are drawn transparent but the row still takes space and still responds to taps.
        /// </summary>
        StackLayout GetItemList(string icon, string text, Func<Task> onClicked, bool visible)
        {
            var itemColor = ColorPalette.White;
            var imageColor = ColorPalette.White;

            if (!visible)
            {
                itemColor = ColorPalette.Transparent;
                imageColor = ColorPalette.Transparent;
            }

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(25, 0, 0, 15),
                Children =
                {
                    new Icon
                    {
                        FileName =icon,
                        WidthRequest = 25,
                        HeightRequest = 25,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0,0,5,0),
                        Color = imageColor
                    },
                    new Label
                    {
                        Text = text.ToUpper(), TextColor = itemColor,
                        FontAttributes = FontAttributes.Bold, VerticalTextAlignment= TextAlignment.Center , FontSize = 15
                    }
                },
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        // The command wraps the async action so a tap starts it; the command
                        // itself does not wait for it to finish.
                        Command = new Command(async () =>
                        {
                            await onClicked();
                        }),
                    }
                }
            };
        }

        /// <summary>
        /// Closes the menu before pushing the view so the login form is not hidden under the
        /// slide-out panel.
        /// </summary>
        async Task Login()
        {
            HideMenu();

            PushView(new LoginView());
        }

        async Task OpenEvents()
        {
            HideMenu();
            await ShowEventsView();
        }

        async Task Agendamento()
        {
            HideMenu();

            await ShowAppointmentView();
        }

        public void HideLoading()
        {
            HidePopup();
        }

        public void ShowLoading()
        {
            ShowPopup(loading);
        }

        public async Task HowToArrive()
        {
            // Android and iOS use separate address strings from Configuration.User, each opened as
            // a URI by the platform.
            Device.OpenUri(new Uri(Device.RuntimePlatform == Device.Android ? Configuration.User.Address : Configuration.User.AddressIOS));
        }

        async Task Instagram()
        {
            Device.OpenUri(new Uri(Configuration.User.Instagram));
        }

        /// <summary>
        /// Clears the token and forgets every cached request task so later downloads send new
        /// requests instead of returning the previous user's results. The stats objects are
        /// replaced so this page's IsCompleted checks read new objects. The menu is not refreshed
        /// here.
        /// </summary>
        async Task Logout()
        {
            HideMenu();

            Storage.Token = null;

            HttpService.EventsTask = null;
            HttpService.EventTask = null;
            HttpService.WorkerTask = null;
            HttpService.ServiceTask = null;
            HttpService.ProductTask = null;
            HttpService.ProfileTask = null;
            HttpService.OrderTask = null;
            HttpService.AvailableTimeTask = null;
            HttpService.OrderRegisterTask = null;
            HttpService.CancelOrderTask = null;
            HttpService.LoginTask = null;
            HttpService.RegisterTask = null;
            HttpService.LoginFacebookTask = null;
            HttpService.AdsTask = null;

            HttpService.AdsStats = new Helpers.RequestStats();
            HttpService.ClientSimpleProfileStats = new Helpers.RequestStats();
            HttpService.EventStats = new Helpers.RequestStats();
            HttpService.WorkerStats = new Helpers.RequestStats();
            HttpService.ServiceStats = new Helpers.RequestStats();
            HttpService.ProductStats = new Helpers.RequestStats();
            HttpService.ClientOrdersStats = new Helpers.RequestStats();
        }

        async Task Profile()
        {
            HideMenu();

            await ShowHistoryView();
        }

        /// <summary>
        /// Unlike the email login, this does not show the loading popup itself; it only hides it,
        /// on failure or at the end.
        /// </summary>
        public async Task LoginWithFacebook(string id, string name, string email)
        {
            var token = await HttpService.LoginFacebook(id, name, email, Configuration.User.ID);

            // The cached task is cleared after the await so a later attempt sends a new request
            // rather than reusing this one.
            HttpService.LoginFacebookTask = null;

            if (token == null)
            {
                HideLoading();
                return;
            }

            Storage.Token = token;

            PushView(new HomeView());

            // These downloads are started but not awaited; HomeView is already shown while they
            // run.
            App.DownloadClientSimpleProfile();

            App.DownloadAds();

            App.DownloadServices();

            Instance.HideLoading();
        }

        public async Task Login(string email, string password)
        {
            // On a null token the loading popup is hidden and the user stays on the current view.
            ShowLoading();

            var token = await HttpService.Login(email, password, Configuration.User.ID);

            HttpService.LoginTask = null;

            if (token == null)
            {
                HideLoading();
                return;
            }

            Storage.Token = token;

            PushView(new HomeView());

            HideLoading();

            App.DownloadClientSimpleProfile();

            App.DownloadAds();

            App.DownloadServices();
        }

        /// <summary>
        /// Follows the same order as Login: show loading, await the token, store it, push HomeView,
        /// then start the background downloads.
        /// </summary>
        public async Task Register(string email, string password, string name)
        {
            ShowLoading();

            var token = await HttpService.Register(email, password, name, Configuration.User.ID);

            HttpService.RegisterTask = null;

            if (token == null)
            {
                HideLoading();
                return;
            }

            Storage.Token = token;

            PushView(new HomeView());

            HideLoading();

            App.DownloadClientSimpleProfile();

            App.DownloadAds();

            App.DownloadServices();
        }

        /// <summary>
        /// Both branches start the same downloads and await them before pushing HistoryView. The
        /// loading popup is shown only if one of the four stats is not yet completed, so cached
        /// data opens the view without a visible spinner.
        /// </summary>
        public async Task ShowHistoryView()
        {
            if (HttpService.ClientSimpleProfileStats.IsCompleted && HttpService.ClientOrdersStats.IsCompleted && HttpService.ServiceStats.IsCompleted && HttpService.WorkerStats.IsCompleted)
            {
                App.DownloadClientSimpleProfile();
                App.DownloadServices();
                App.DownloadWorkers();

                // Awaits the task fields that the Download calls above have just started; the
                // order of the calls matters because these fields are read after them.
                await HttpService.ServiceTask;
                await HttpService.WorkerTask;
                await HttpService.ProfileTask;

                await App.DownloadOrders();

                PushView(new HistoryView());
            }
            else
            {
                ShowLoading();

                App.DownloadClientSimpleProfile();
                App.DownloadServices();
                App.DownloadWorkers();

                await HttpService.ServiceTask;
                await HttpService.WorkerTask;
                await HttpService.ProfileTask;


                await App.DownloadOrders();

                PushView(new HistoryView());

                HideLoading();
            }
        }

        /// <summary>
        /// Services are downloaded again even when the earlier request completed; the completed
        /// check only decides whether the loading popup is shown. The menu is hidden after the view
        /// is pushed.
        /// </summary>
        public async Task Services()
        {
            if (HttpService.ServiceStats.IsCompleted)
            {
                await App.DownloadServices();

                PushView(new ServiceListView(false));
            }
            else
            {
                ShowLoading();

                await App.DownloadServices();

                PushView(new ServiceListView(false));

                HideLoading();
            }

            HideMenu();
        }

        public async Task Products()
        {
            if (HttpService.ProductStats.IsCompleted)
            {
                await App.DownloadProducts();

                PushView(new ProductView(false));
            }
            else
            {
                ShowLoading();

                await App.DownloadProducts();

                PushView(new ProductView(false));

                HideLoading();
            }

            HideMenu();
        }

        /// <summary>
        /// When events were already fetched, the view is pushed immediately without any new
        /// request.
        /// </summary>
        public async Task ShowEventsView()
        {
            if (HttpService.EventStats.IsCompleted)
            {
                PushView(new EventsView());
            }
            else
            {
                ShowLoading();

                await App.DownloadEvents();

                Task.WaitAll(HttpService.EventsTask);

                PushView(new EventsView());

                HideLoading();
            }
        }

        public async Task ShowAppointmentView()
        {
            if (!Storage.UserLogedIn)
            {
                var result = await DisplayAlert("Login necessário", "É necessário fazer login no app antes de realizar um agendamento.", "Fazer login", "Cancelar");

                if (!result)
                {
                    return;
                }

                // The handler is declared as null first so the lambda can refer to itself and
                // unsubscribe. It runs once, on the next LoginEvent, and reopens the appointment
                // flow only if that login succeeded.
                Action action = null;
                action = async () =>
                {
                    LoginEvent -= action;

                    if (!Storage.UserLogedIn)
                    {
                        return;
                    }

                    await ShowAppointmentView();
                };

                LoginEvent += action;

                // Opens the login view; the appointment view follows through the handler above
                // once OnLogin is raised.
                Login();
            }
            else
            {
                // Appointments need both services and the client profile. If either request has
                // not completed, both are started and awaited behind the loading popup.
                if (HttpService.ServiceStats.IsCompleted && HttpService.ClientSimpleProfileStats.IsCompleted)
                {
                    PushView(new AppointmentView());
                }
                else
                {
                    ShowLoading();

                    App.DownloadServices();
                    App.DownloadClientSimpleProfile();

                    await HttpService.ServiceTask;
                    await HttpService.ProfileTask;

                    PushView(new AppointmentView());

                    HideLoading();
                }
            }
        }

        /// <summary>
        /// ProductView is pushed and then popped again when there are no products, which leaves the
        /// previous view showing.
        /// </summary>
        internal async Task ShowProductView()
        {
            if (HttpService.ProductStats.IsCompleted)
            {
                PushView(new ProductView(true));

                if (!Configuration.Products.Any())
                    PopView();
            }
            else
            {
                ShowLoading();

                await App.DownloadProducts();

                PushView(new ProductView(true));

                HideLoading();

                if (!Configuration.Products.Any())
                    PopView();
            }
        }

        /// <summary>
        /// Does what the back key does: pops the view stack.
        /// </summary>
        public bool PublicOnBackButtonPressed()
        {
            return OnBackButtonPressed();
        }

        protected override bool OnBackButtonPressed()
        {
            return PopView();
        }

        /// <summary>
        /// The view always joins the back stack but is shown only when Modals is empty.
        /// </summary>
        internal void PushView(View view)
        {
            Pages.Add(view);

            if (Modals.Count <= 0)
            {
                Content = view;
            }
        }

        /// <summary>
        /// Returning true tells the platform the back press was handled; false lets its default
        /// back behavior run. With Pages [Home, List], List is removed, Home is shown and the
        /// method returns true. With Pages [Home], the list becomes empty, Home stays on screen and
        /// the method returns false.
        /// </summary>
        internal bool PopView()
        {

            // While a popup such as the loading view is open, back presses are swallowed and
            // nothing is popped.
            if (PopupContainer.Children.Any())
                return true;

            if (Pages.Count > 0)
                Pages.RemoveAt(Pages.Count - 1);

            if (Modals.Count <= 0 && Pages.Count > 0)
            {
                Content = Pages.Last();
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Adding the popup is queued to the main thread so it can be called from background
        /// continuations. The flag lets a HidePopup that runs before the queued work cancel it:
        /// ShowLoading followed quickly by HideLoading shows nothing.
        /// </summary>
        public void ShowPopup(View popup)
        {
            popupWanted = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!popupWanted)
                    return;
                // Clears any previous popup first, so only one popup is shown at a time; this also
                // resets popupWanted.
                HidePopup();
                PopupContainer.Children.Add(popup);

                var grid = base.Content as Grid;

                grid.Children.Add(PopupContainer);
                // The container is raised to the top of the shared cell so it covers both the
                // current view and the banner.
                grid.RaiseChild(PopupContainer);
                PopupContainer.IsVisible = true;
            });
        }

        /// <summary>
        /// Runs on the caller's thread and touches the Grid directly, unlike ShowPopup.
        /// </summary>
        public void HidePopup()
        {
            var grid = base.Content as Grid;

            popupWanted = false;
            PopupContainer.Children.Clear();
            grid.LowerChild(PopupContainer);
            grid.Children.Remove(PopupContainer);
            PopupContainer.IsVisible = false;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsVisible = true;
            });
        }

        /// <summary>
        /// Pops one view the same way the back key does.
        /// </summary>
        void ExitApp()
        {
            OnBackButtonPressed();
        }
    }

    /// <summary>
    /// A full-screen SlideOverKit view that slides up from the bottom with transparent backgrounds.
    /// Users such as ConfigureMenu override the orientation and size after construction.
    /// </summary>
    public class ModalView : SlideMenuView
    {
        public ModalView()
        {
            IsFullScreen = true;

            MenuOrientations = MenuOrientation.BottomToTop;

            WidthRequest = App.ScreenWidth;
            HeightRequest = App.ScreenHeight;
            AnimationDurationMillisecond = 500;
            BackgroundColor = ColorPalette.Transparent;
            BackgroundViewColor = ColorPalette.Transparent;
        }
    }

}
