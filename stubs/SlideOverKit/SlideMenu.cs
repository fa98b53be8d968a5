// Replacement for the SlideOverKit library (not served by NuGet): a page that holds one slide-in
// menu and shows or hides it. Nothing is animated; the phone's screen reads IsShown.
using Xamarin.Forms;

namespace SlideOverKit
{
    public enum MenuOrientation
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }

    public class SlideMenuView : ContentView
    {
        public bool IsFullScreen { get; set; }
        public MenuOrientation MenuOrientations { get; set; }
        public int AnimationDurationMillisecond { get; set; }
        public Color BackgroundViewColor { get; set; }

        /// <summary>
        /// True from ShowMenu until HideMenu.
        /// </summary>
        public bool IsShown { get; internal set; }
    }

    public class MenuContainerPage : ContentPage
    {
        public SlideMenuView SlideMenu { get; set; }

        public void ShowMenu()
        {
            if (SlideMenu != null)
                SlideMenu.IsShown = true;
        }

        public void HideMenu()
        {
            if (SlideMenu != null)
                SlideMenu.IsShown = false;
        }
    }
}
