/*
 * Builds a white vertical card that shows one product: its name, a photo decoded from base64 text,
 * its description, its price in reais and its value in loyalty points. When the form is requested,
 * a quantity entry and an add button are appended at the bottom. The button merges the chosen
 * quantity into the shared order on App.CurrentOrder, changing it in place, then confirms through
 * BaseContentPage.Instance.
 */
using App.UI;
using App.Views;
using Data.ViewModel.Mobile;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace App.Components
{
    public class ProductPickComponent : StackLayout
    {
        /// <summary>
        /// Each product field is read once here and copied into the labels, so later changes to the
        /// view model do not refresh the card. The photo is decoded inside the stream lambda, so
        /// bad base64 data fails when the image loads rather than during Create.
        /// </summary>
        public static ProductPickComponent Create(ProductViewModel product, bool withForm = false)
        {
            var view = new ProductPickComponent
            {
                BackgroundColor = ColorPalette.White,
                Children =
                {
                    new CustomLabel
                    {
                        // The product argument must be non-null, since its fields are read while
                        // the initializer runs.
                        Text = product.Name,
                        TextColor = ColorPalette.LightBlue,
                        BackgroundColor = ColorPalette.White,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CustomPadding = new Thickness(30)
                    },
                    new Image
                    {
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Source = ImageSource.FromStream(() => new System.IO.MemoryStream(System.Convert.FromBase64String(product.Photo))),
                        WidthRequest = (App.ScreenWidth / 3),
                        HeightRequest = (App.ScreenWidth / 3),
                        Margin = new Thickness(0, 0, 0, 0),
                    },
                    new CustomLabel()
                    {
                        Text = product.Description,
                        TextColor = ColorPalette.Gray,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        CustomPadding = new Thickness(10)
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,5),
                        Children =
                        {
                            new Label
                            {
                                // The price row formats the value with the pattern "0.00", so a
                                // value of 12.5 shows as "R$ 12.50". The decimal separator comes
                                // from the current culture.
                                Text = "Valor",
                                TextColor = ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = "R$ "+ product.Value.ToString("0.00"),
                                TextColor = ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center,
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,5),
                        Children =
                        {
                            new Label
                            {
                                // Loyalty points use the default ToString with no fixed decimals,
                                // unlike the price row.
                                Text = "Valor em pontos de fidelidade",
                                TextColor = ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = product.ValueFidelity.ToString(),
                                TextColor = ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center,
                            }
                        }
                    },
                }
            };

            // Without the form, the card is display-only and nothing in the order can change from
            // it.
            if (withForm)
            {
                var qtdLabel = new Label
                {
                    Text = "Qtd.",
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center
                };

                // The entry starts at "1". Its text is read only when the button is clicked, so
                // any edit made before the click is what counts.
                var quantity = new Entry
                {
                    Keyboard = Keyboard.Numeric,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MinimumWidthRequest = 30,
                    Placeholder = "Quantidade",
                    Text = "1",
                    VerticalOptions = LayoutOptions.Center
                };

                var addBTN = new Button
                {
                    BorderColor = ColorPalette.DarkGreen,
                    TextColor = ColorPalette.DarkGreen,
                    Text = " Adicionar",
                    Margin = new Thickness(0),
                    Padding = new Thickness(20, 10),
                    BackgroundColor = Color.White,
                };

                // Each click adds again, so two clicks with "2" in the entry add a quantity of 4
                // in total.
                addBTN.Clicked
                    += async (sender, e) =>

                    {

                        // Only positive whole numbers pass; empty, non-numeric, zero or negative
                        // text leaves the order unchanged and shows no message.
                        if (!int.TryParse(quantity.Text, out var qtd) || qtd <= 0)
                            return;

                        // An existing line matches only if it has the same product ID and a
                        // positive total. A line with a zero or negative total is skipped, and a
                        // new line is added instead. If the order or its product list is null, the
                        // match is null and the code falls through to the add.
                        var prod = App.CurrentOrder?.Products?.FirstOrDefault(d => d.Product.ID == product.ID && d.TotalPrice > 0);


                        if (prod != null)
                        {
                            // Merging keeps a single line per product. For example, a line with
                            // quantity 2 and total 20 plus 3 more units at a value of 10 ends with
                            // quantity 5 and total 50.
                            prod.Quantity += qtd;
                            // The added amount uses the product's current value, not a unit price
                            // stored on the line.
                            prod.TotalPrice += product.Value * qtd;
                        }
                        else
                        {
                            // This branch needs App.CurrentOrder and its Products list to be
                            // non-null. A new line holds value times quantity, for example 10 × 3
                            // = 30.
                            App.CurrentOrder.Products.Add(new OrderProductViewModel
                            {
                                Product = product,
                                Quantity = qtd,
                                TotalPrice = product.Value * qtd
                            });

                        }
                        // The entry text is not reset after adding, so the next click repeats the
                        // same quantity.
                        await BaseContentPage.Instance.DisplayAlert("Sucesso", "Produto adicionado ao agendamento", "Voltar pra lista");

                    };
                // The row holds, in order, the quantity label, the entry and the button.
                var panel = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { qtdLabel, quantity, addBTN },
                    Padding = new Thickness(10, 5)
                };

                // The form is appended after the price rows, so it sits at the bottom of the card.
                view.Children.Add(panel);
            }
            return view;
        }
    }
}
