/*
 * Builds a sign-up screen with name, e-mail and password entries, centred below a navigation bar,
 * and a "Cadastrar" button anchored at the bottom. The button's handler reads the three entries at
 * click time. It shows an error alert when any of them is blank. Otherwise it hands the values to
 * BaseContentPage.Instance.Register.
 */
using App.Components;
using App.UI;
using Xamarin.Forms;

namespace App.Views.Home {
    public class RegisterView : StackLayout {
        public RegisterView () {
            DrawScreen ();
        }

        public void DrawScreen () {
            Label info = new Label {
                Text = "Insira seus dados abaixo para se cadastrar",
                FontSize = 16,
                TextColor = ColorPalette.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness (30, 10)
            };

            // The entries are locals captured by the click lambda, so the lambda reads their Text
            // when the button is tapped, not when the screen is drawn.
            var name = new Entry {
                TextColor = ColorPalette.Black,
                FontSize = 16,
                Margin = new Thickness (20, 5),
                Placeholder = "Nome"
            };

            var email = new Entry {
                TextColor = ColorPalette.Black,
                FontSize = 16,
                Margin = new Thickness (20, 5),
                Placeholder = "E-mail"
            };

            var pass = new Entry {
                TextColor = ColorPalette.Black,
                FontSize = 16,
                Margin = new Thickness (20, 5),
                IsPassword = true,
                Placeholder = "Senha"
            };

            Button registerButton = new Button {
                Text = "Cadastrar",
                TextColor = ColorPalette.White,
                BackgroundColor = ColorPalette.DarkGreen,
                FontSize = 15.5,
                Margin = 30,
                Padding = 17,
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold
            };

            registerButton.Clicked += async (sender, e) => {
                // Whitespace-only input counts as empty. Non-blank values are passed untrimmed, so
                // " Ana " reaches Register with its spaces.
                if (string.IsNullOrWhiteSpace (email.Text) || string.IsNullOrWhiteSpace (pass.Text) || string.IsNullOrWhiteSpace (name.Text)) {
                    await BaseContentPage.Instance.DisplayAlert ("Erro", "Preencha todos os campos", "Fechar");
                } else {
                    // Register takes e-mail, password, name in that order, which differs from the
                    // on-screen order of name, e-mail, password.
                    await BaseContentPage.Instance.Register (email.Text, pass.Text, name.Text);
                }
            };

            // CenterAndExpand lets this block take the free vertical space, which pushes the
            // End-aligned button to the bottom.
            StackLayout main = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    info, name, email, pass
                }
            };

            // Children are stacked as navigation bar, then fields, then button.
            Children.Add (BaseContentPage.Instance.ConfigureNavBar ("Cadastro", true, true, ColorPalette.LightBlue));
            Children.Add (main);
            Children.Add (registerButton);
        }
    }
}
