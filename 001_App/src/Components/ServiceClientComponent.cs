/*
 * Builds a read-only card for one placed service order: a light-blue service title band, a block
 * with the attendant's caption, photo and name over a thin divider, then label/value rows for
 * start, end and price, plus a points-received row only when points were earned. Create is a
 * stateless static factory that reads the view model and returns a new StackLayout, which the
 * caller must place on a page. Rows stack top to bottom in the order written, and the bottom
 * margins are set so that whichever row comes last ends with the same gap.
 */
using Data.ViewModel.Mobile;
using System;
using System.IO;
using Xamarin.Forms;

namespace App.Components
{
    /// <summary>
    /// Has no fields or instance members; only the static Create is used, so cards share no state.
    /// </summary>
    public class ServiceClientComponent
    {
        /// <summary>
        /// Expects service, service.Service and service.Worker to be non-null, because their Name
        /// properties are read while the tree is built; a missing one throws during Create. The
        /// photo is read later, as noted at the image below.
        /// </summary>
        public static StackLayout Create(OrderServiceViewModel service)
        {
            // Kept in a local instead of being returned directly because the optional points row
            // can only be appended after the initializer has run.
            var layout = new StackLayout
            {
                BackgroundColor = UI.ColorPalette.White,
                Children =
                {
                    new CustomLabel()
                    {
                        // Header band with bold white text on light blue across the full width;
                        // the two-value Thickness gives CustomPadding 30 horizontally and 10
                        // vertically.
                        Text = service.Service.Name,
                        TextColor = UI.ColorPalette.White,
                        BackgroundColor = UI.ColorPalette.LightBlue,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CustomPadding = new Thickness(30,10)
                    },
                    new Frame()
                    {
                        HasShadow = false,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 0,
                        Margin = 0,
                        Content = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                new Label
                                {
                                    // The worker block sits in a shadowless Frame with zero
                                    // padding and margin, so it lies flush with the card. The
                                    // photo below is a square, a third of App.ScreenWidth on each
                                    // side. FromStream takes a factory, so Worker.Photo is
                                    // base64-decoded into a new MemoryStream only when the image
                                    // source opens the stream, not during Create; a null or
                                    // malformed string fails at that point instead.
                                    Text = "Atendente",
                                    TextColor = UI.ColorPalette.Gray,
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = 16,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Center,
                                    Margin = new Thickness(0,5)
                                },
                                new Image
                                {
                                    VerticalOptions = LayoutOptions.StartAndExpand,
                                    HorizontalOptions = LayoutOptions.Center,
                                    Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(service.Worker.Photo))),
                                    WidthRequest = App.ScreenWidth/3,
                                    HeightRequest = App.ScreenWidth/3,
                                    Margin = new Thickness(0,0,0,0)
                                },
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Margin = new Thickness(10,2.5,10,5),
                                    Children =
                                    {
                                        new Label
                                        {
                                            // In the name row the caption is pinned to the start,
                                            // and the value uses EndAndExpand with end alignment,
                                            // so it takes the spare width and sits against the
                                            // right edge. The 1.5-high light-gray CustomLabel
                                            // after this row has no text and serves only as a
                                            // divider line.
                                            Text = "Nome",
                                            TextColor = UI.ColorPalette.Gray,
                                            FontSize = 15,
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.Center
                                        },
                                        new Label
                                        {
                                            Text = service.Worker.Name,
                                            TextColor = UI.ColorPalette.Gray,
                                            FontSize = 15,
                                            HorizontalOptions = LayoutOptions.EndAndExpand,
                                            HorizontalTextAlignment = TextAlignment.End,
                                            VerticalOptions = LayoutOptions.Center
                                        }
                                    }
                                },
                                new CustomLabel()
                                {
                                    HeightRequest = 1.5,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    BackgroundColor = UI.ColorPalette.LightGray,
                                    Margin = new Thickness(0)
                                }
                            }
                        }
                    },          
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,2.5),
                        Children =
                        {
                            new Label
                            {
                                // The start and end rows use the custom format dd/MM/yy - HH:mm,
                                // which is a two-digit day, month and year followed by 24-hour
                                // time. In a .NET custom format the slash is replaced by the
                                // current culture's date separator.
                                Text = "Início",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = service.Start.ToString("dd/MM/yy - HH:mm"),
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center
                            }
                        }
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,2.5),
                        Children =
                        {
                            new Label
                            {
                                // Built like the start row so the two timestamps line up; End is
                                // formatted on its own, and nothing here checks that it comes
                                // after Start.
                                Text = "Término",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = service.End.ToString("dd/MM/yy - HH:mm"),
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.EndAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center
                            }
                        }
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(10,2.5,10, service.TotalFidelityPointsReceived > 0?  2.5 : 5),
                        Children =
                        {
                            new Label
                            {
                                // The price row's bottom margin is 2.5 when a points-received row
                                // will follow and 5 when it is last. When TotalPriceFidelityPoints
                                // is above zero the value is shown in points, so 120 gives "120
                                // (pontos)". Zero or a negative value falls back to TotalPrice,
                                // rounded by Math.Round with its default midpoint-to-even rule and
                                // then formatted with N2. So 1234.5 prints with a group separator
                                // and two decimals, using the current culture's symbols.
                                Text = "Valor",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 16,
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = service.TotalPriceFidelityPoints > 0? $"{service.TotalPriceFidelityPoints} (pontos)" : $"R$ {Math.Round(service.TotalPrice,2).ToString("N2")}",
                                TextColor = UI.ColorPalette.Gray,
                                FontSize = 15,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                HorizontalTextAlignment = TextAlignment.End,
                                VerticalOptions = LayoutOptions.Center
                            }
                        }
                    }
                }
            };

            // Uses the same test as the price row's margin. If one condition changes without the
            // other, the bottom spacing no longer matches the last visible row.
            if (service.TotalFidelityPointsReceived > 0)
            {
                // Appended after construction, so this row comes last and its bottom margin of 5
                // closes the card. The points total is printed as a plain number with no suffix.
                layout.Children.Add(new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(10,2.5,10,5),
                    Children =
                    {
                        new Label
                        {
                            Text = "Pontos recebidos",
                            TextColor = UI.ColorPalette.Gray,
                            FontSize = 16,
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center
                        },
                        new Label
                        {
                            Text = service.TotalFidelityPointsReceived.ToString(),
                            TextColor = UI.ColorPalette.Gray,
                            FontSize = 15,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.End,
                            VerticalOptions = LayoutOptions.Center
                        }
                    }
                });
            }

            // Nothing is cached, so calling Create again for the same order builds a separate
            // tree.
            return layout;
        }
    }
}
