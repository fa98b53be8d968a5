using Xamarin.Forms;

namespace App.UI
{
    /// <summary>
    /// A vector icon drawn in one colour. FileName names the art in each phone platform's
    /// resources.
    /// </summary>
    public class Icon : View
    {
        public string FileName { get; set; }
        public Color Color { get; set; }
    }
}
