/*
 * Builds the appointment-creation screen: a nav bar, a scrollable list of ServiceView entries, a
 * "+ Serviço" button and a "Seguinte" button. Pressing "+ Serviço" first raises NewService so each
 * pending ServiceView tries to complete itself, and a new entry is appended only when none is left
 * incomplete. The confirmation button's enabled state is recomputed after each add, cancel and
 * completion, and clicking it hands off to the product view.
 */
using App.UI;
using Data.ViewModel.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class AppointmentView : StackLayout
    {
        /// <summary>
        /// Services holds the ServiceViews in the order they were added, and its IsCompleted checks
        /// decide whether confirmationButton is enabled.
        /// </summary>
        List<ServiceView> Services;
        /// <summary>
        /// content is the scroll's child, so the hint label and each ServiceView are added to and
        /// removed from here rather than from this layout.
        /// </summary>
        StackLayout content;
        ScrollView scroll;
        bool Reencaminhar;

        Button confirmationButton;

        /// <summary>
        /// Each handler attached here belongs to one ServiceView that has not yet completed; it
        /// returns true and detaches itself once that service's Complete() succeeds, and is
        /// detached when that service is removed.
        /// </summary>
        public event Func<bool> NewService;

        public AppointmentView()
        {
            Services = new List<ServiceView>();

            content = new StackLayout() { BackgroundColor = ColorPalette.Transparent };

            Reencaminhar = true;

            DrawScreen();

            // The order is replaced after drawing, so each new AppointmentView starts from an
            // empty OrderViewModel; the add handler reads it only when clicked.
            App.CurrentOrder = new OrderViewModel();
        }

        public void DrawScreen()
        {
            // scroll is kept in a field so each ServiceView receives it through Scroll and the add
            // handler can scroll to a new entry.
            scroll = new ScrollView() { Padding = new Thickness(0, 10, 0, 0), Content = this.content, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = ColorPalette.ExtraLightGray };

            confirmationButton = new Button() { BackgroundColor = ColorPalette.DarkGreen, TextColor = ColorPalette.White, Text = "Seguinte", 
                WidthRequest = App.ScreenWidth, Margin = new Thickness(10, 5, 10, 10), IsEnabled = false
            };

            confirmationButton.Clicked += ConfirmationButton_Clicked;

            Button button = new Button() { BackgroundColor = ColorPalette.LightBlue, TextColor = ColorPalette.White, HorizontalOptions = LayoutOptions.FillAndExpand, Text = " + Serviço", Margin = new Thickness(5, 0, 0, 0) };

            Label initialInstruction = new Label()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Clique em + Serviço para começar",
                TextColor = ColorPalette.LightGray,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold
            };
            this.content.Children.Add(initialInstruction);

            button.Clicked += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    initialInstruction.IsVisible = false;

                    // This enables the button only for the moment; it is overwritten on every path
                    // below.
                    confirmationButton.IsEnabled = App.CurrentOrder?.Services?.Any() ?? false;

                    // A multicast Func<bool> returns only the last handler's result, which is
                    // ignored here; whether each service completed is read back through
                    // IsCompleted instead.
                    NewService?.Invoke();

                    // For example, with two services where the second's Complete() fails, the
                    // alert is shown, the button is disabled and no third service is added.
                    if (Services.Any(d => !d.IsCompleted))
                    {
                        BaseContentPage.Instance.DisplayAlert("Erro", "Preencha todos os dados ultimo serviço adicionado antes de continuar.", "Fechar");

                        confirmationButton.IsEnabled = false;
                        return;
                    }

                    ServiceView service = new ServiceView() { Margin = new Thickness(20, 20), BackgroundColor = ColorPalette.White, Scroll = scroll };

                    Services.Add(service);

                    // Declared first as null so the lambda can refer to itself and unsubscribe
                    // from NewService, as the Cancel handler below does.
                    Func<bool> action = null;

                    // Cancel drops the service from both the list and the layout, so later All
                    // checks and the visible list stay in step.
                    service.Cancel += () =>
                    {
                        Services.Remove(service);
                        this.content.Children.Remove(service);
                        // A removed service no longer completes itself on the next add.
                        NewService -= action;

                        // The Count check is needed because All over an empty list is true, so
                        // cancelling the only service must disable the button.
                        confirmationButton.IsEnabled = Services.All(d => d.IsCompleted) && Services.Count > 0;
                        return;
                    };

                    // The Cancel lambda above captures the variable rather than its value, so it
                    // sees this assignment when it runs.
                    action = () =>
                    {
                        if (service.Complete())
                        {
                            NewService -= action;

                            return true;
                        }

                        return false;
                    };

                    NewService += action;

                    this.content.Children.Add(service);

                    // With the new service already in the list, this is true only if a fresh
                    // ServiceView already reports IsCompleted.
                    confirmationButton.IsEnabled = Services.All(d => d.IsCompleted);

                    // Each later completion re-checks the whole list through Service_Completed.
                    service.Completed += Service_Completed;

                    scroll.ScrollToAsync(0, service.Y, false);
                });
            };

            StackLayout buttonContent = new StackLayout() { Orientation = StackOrientation.Horizontal, Children = { button }, Margin = new Thickness(10, 0) };

            StackLayout bottomContent = new StackLayout() { VerticalOptions = LayoutOptions.End, Children = { buttonContent, confirmationButton } };

            Children.Add(BaseContentPage.Instance.ConfigureNavBar("Criar agendamento", true, true, ColorPalette.LightBlue));
            Children.Add(scroll);
            Children.Add(bottomContent);
        }

        /// <summary>
        /// Unlike the Cancel handler, this omits the Count check.
        /// </summary>
        void Service_Completed() { confirmationButton.IsEnabled = Services.All(d => d.IsCompleted); }

        void ConfirmationButton_Clicked(object sender, EventArgs e)
        {
            // The order built so far is left in App.CurrentOrder for the next view.
            BaseContentPage.Instance.ShowProductView();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }
    }
}
