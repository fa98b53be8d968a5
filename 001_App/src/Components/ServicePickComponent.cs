/*
 * Builds a selection card for one bookable service: a bold light-blue title on white, the
 * description, then label/value rows for duration in minutes, cash price and price in fidelity
 * points. Create is a stateless static factory that returns a new StackLayout, which the caller
 * places itself. Rows appear top to bottom in the order written, and unlike the order card every
 * row is always shown, with no conditional entries.
 */
using Data.ViewModel.Mobile;
using Xamarin.Forms;

namespace App.Components
{
    /// <summary>
    /// Holds no state; only the static Create is used.
    /// </summary>
    public class ServicePickComponent
    {
        /// <summary>
        /// service must be non-null, because Name, Description, TimeInMinutes, Value and
        /// ValueFidelity are all read while the tree is built.
        /// </summary>
        public static StackLayout Create(ServiceViewModel service)
        {
            // Returned straight from the initializer, since no row depends on a runtime condition.
            return new StackLayout
            {
                BackgroundColor = UI.ColorPalette.White,
                Children =
                {
                    new CustomLabel()
                    {
                        // The title uses light-blue text on white with a uniform CustomPadding of
                        // 30, the reverse of the order card's header colours. The description
                        // label below sets no text alignment and uses a CustomPadding of 10.
                        Text = service.Name,
                        TextColor = UI.ColorPalette.LightBlue,
                        BackgroundColor = UI.ColorPalette.White,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CustomPadding = new Thickness(30)
                    },
                    new CustomLabel()
                    {
                        Text = service.Description,
                        TextColor = UI.ColorPalette.Gray,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CustomPadding = new Thickness(10)
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,5),
                        Children =
                        {
                            new Label
                            {
                                // In the duration row the caption is pinned to the start and the
                                // value is pushed right with EndAndExpand. TimeInMinutes is
                                // printed with its default ToString and no unit, because the
                                // caption carries the unit.
                                Text = "Tempo (minutos)",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = service.TimeInMinutes.ToString(),
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center,
                            }
                        }
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,5),
                        Children =
                        {
                            new Label
                            {
                                // The custom format 0.00 rounds to two decimals but adds no group
                                // separator, so 1234.5 shows as R$ 1234.50 with the culture's
                                // decimal symbol. The order card uses N2 for the same kind of
                                // value, so it would group the thousands.
                                Text = "Valor",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = $"R$ {service.Value.ToString("0.00")}",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center,
                            }
                        }
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,5),
                        Children =
                        {
                            new Label
                            {
                                // ValueFidelity is printed as it is, even when zero, so every
                                // service shows a points-price row whether or not it can be paid
                                // in points.
                                Text = "Valor em pontos de fidelidade",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = service.ValueFidelity.ToString(),
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center,
                            }
                        }
                    }
                }
            };
        }
    }
}
