/*
 * Builds the login screen: e-mail and password entries with sign-in and sign-up buttons, Facebook
 * and Gmail sign-in buttons, and a logo under the navbar. Credential sign-in goes through
 * BaseContentPage.Instance.Login after a local check that both fields are filled. Sign-up pushes a
 * new RegisterView, and the social buttons hand off to platform services resolved through
 * DependencyService.
 */
using System;
using System.IO;
using App.UI;
using Xamarin.Forms;

namespace App.Views.Home
{
    public class LoginView : StackLayout
    {
        public LoginView()
        {
            DrawScreen();
        }

        public void DrawScreen()
        {
            // The entries are kept as locals so the login handler's closure can read their current
            // text at the moment of the tap.
            var email = new Entry
            {
                TextColor = ColorPalette.Black,
                FontSize = 16,
                Placeholder = "E-mail",
                Margin = new Thickness(20, 2.5)
            };

            var pass = new Entry
            {
                TextColor = ColorPalette.Black,
                FontSize = 16,
                Placeholder = "Senha",
                IsPassword = true,
                Margin = new Thickness(20, 2.5)
            };

            var loginButton = new Button
            {
                Text = "Entrar",
                Margin = new Thickness(0, 5, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth * 0.8,
                TextColor = ColorPalette.White,
                BackgroundColor = ColorPalette.DarkGreen
            };
            // Blank or whitespace-only input in either field shows an alert and returns before
            // Login is called, so Login only receives two non-blank strings. The text is passed as
            // typed, without trimming.
            loginButton.Clicked += async (object sender, EventArgs e) =>
            {
                if (String.IsNullOrWhiteSpace(email.Text) || String.IsNullOrWhiteSpace(pass.Text))
                {
                    await BaseContentPage.Instance.DisplayAlert("Erro", "Preencha e-mail e senha para fazer login.", "Voltar");
                    return;
                }
                await BaseContentPage.Instance.Login(email.Text, pass.Text);
            };

            var registerButton = new Button
            {
                Text = "Criar conta",
                TextColor = ColorPalette.White,
                BackgroundColor = ColorPalette.DarkGreen,
                Margin = new Thickness(0, 5, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth * 0.8,
            };
            // Each tap pushes a fresh RegisterView through BaseContentPage.
            registerButton.Clicked += (sender, args) =>
            {
                BaseContentPage.Instance.PushView(new RegisterView());
            };

            // This container and the social one both use CenterAndExpand, so they share the space
            // left below the logo.
            var container = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    email,
                    pass,
                    loginButton,
                    registerButton
                },
                Margin = new Thickness(0,0,0,20)
            };

            var facebookButton = new Button
            {
                Text = "Entrar com facebook",
                TextColor = ColorPalette.White,
                BackgroundColor = ColorPalette.BlueFacebook,
                Margin = new Thickness(30, 0),
                FontAttributes = FontAttributes.Bold
            };
            facebookButton.Clicked += FacebookButton_Clicked;

            var gmailButton = new Button
            {
                Text = "Entrar com gmail",
                TextColor = ColorPalette.White,
                BackgroundColor = ColorPalette.RedGmail,
                Margin = new Thickness(30, 0),
                FontAttributes = FontAttributes.Bold,
            };
            gmailButton.Clicked += GmailButton_Clicked;

            var connectWithAccountContainer = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    facebookButton,
                    gmailButton
                },
                Margin = new Thickness(0, 0, 0, 30)
            };

            // The logo is decoded from Configuration.User.IDL on each stream request and sized as
            // a square one third of the screen width.
            var image = new Image
            {
                Margin = new Thickness(0, 10, 10, 0),
                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Configuration.User.IDL))),
                WidthRequest = App.ScreenWidth / 3,
                HeightRequest = App.ScreenWidth / 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The order in which children are added sets the top-to-bottom layout: navbar, logo,
            // credential block, social buttons.
            Children.Add(BaseContentPage.Instance.ConfigureNavBar("Login", false, false, ColorPalette.LightBlue));
            Children.Add(image);
            Children.Add(container);
            Children.Add(connectWithAccountContainer);

        }

        /// <summary>
        /// Resolves the platform IGmailLogin implementation and starts its Connect flow. The
        /// interface needs a registration, otherwise Get returns null. Connect is not awaited, so
        /// the handler returns straight away.
        /// </summary>
        private async void GmailButton_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<Services.IGmailLogin>().Connect();
        }

        /// <summary>
        /// Same hand-off as the Gmail handler, using the registered IFacebookLogin implementation.
        /// </summary>
        private async void FacebookButton_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<Services.IFacebookLogin>().Connect();
        }
    }
}
