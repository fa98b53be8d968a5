/*
 * Holds the app's shared colours as static read-only fields, so views pick them by name instead of
 * repeating values. Most come from hex strings, the two semi-transparent blacks from RGBA values
 * with alpha 0.5 and 0.8, and white, black and transparent reuse the Xamarin.Forms constants.
 */
using Xamarin.Forms;

namespace App.UI
{
    /// <summary>
    /// The colours every view draws with.
    /// </summary>
    public static class ColorPalette
    {
        public static readonly Color White = Color.White;
        public static readonly Color Black = Color.Black;
        public static readonly Color Transparent = Color.Transparent;
        public static readonly Color Gray = Color.FromHex("#5E5E5E");
        public static readonly Color LightGray = Color.FromHex("#B8B8B8");
        public static readonly Color ExtraLightGray = Color.FromHex("#EFEFEF");
        public static readonly Color DarkGreen = Color.FromHex("#1E7145");
        public static readonly Color DarkBlue = Color.FromHex("#1B3A5C");
        public static readonly Color LightBlue = Color.FromHex("#3A8DDE");
        public static readonly Color Red = Color.FromHex("#C62828");
        public static readonly Color RedGmail = Color.FromHex("#DB4437");
        public static readonly Color BlueFacebook = Color.FromHex("#3B5998");
        public static readonly Color BlackSemiTransparent = Color.FromRgba(0, 0, 0, 0.5);
        public static readonly Color BlackBoldSemiTransparent = Color.FromRgba(0, 0, 0, 0.8);
    }
}
