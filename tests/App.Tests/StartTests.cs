/*
 * Checks what the app shows at launch. A signed-out Android start shows the login screen. A
 * signed-in start shows home and completes every download. A signed-out iOS start shows home with
 * the iOS address.
 */
using System.Linq;
using App.Helpers;
using Phone;
using Xunit;
using static Tests.Fixture;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SignedOutAndroidStartsAtLogin()
        {
            Assert.Equal("LoginView", Page(FirstScreen));
            foreach (var text in new[] { "Image", "E-mail:", "Senha:", "[Entrar]", "[Criar conta]", "[Entrar com facebook]", "[Entrar com gmail]" })
                Assert.Contains(text, FirstScreen);
        }

        [Fact]
        public void SignedInStartShowsHomeAndDownloadsEverything()
        {
            // Signing out drops the downloads; signing in fetches only the profile, ads and services.
            Ready(true);
            Ready(false);
            Ready(true);
            // After this sign-in, the event download has not completed; the relaunch must complete
            // all six downloads.
            Assert.False(HttpService.EventStats.IsCompleted);

            Assert.Equal("HomeView", Page(Relaunch()));
            Assert.True(new[] { HttpService.AdsStats, HttpService.WorkerStats, HttpService.ServiceStats, HttpService.ProductStats, HttpService.EventStats, HttpService.ClientOrdersStats }
                .All(stats => stats.IsCompleted));
        }

        [Fact]
        public void SignedOutIosStartsAtHomeAndDirectsToAddressIOS()
        {
            Ready(false);
            var android = Xamarin.Forms.Device.PlatformServices;
            // The platform services are switched to iOS for this relaunch only and restored in
            // finally, so later tests keep the Android setup.
            Xamarin.Forms.Device.PlatformServices = new PlatformServices(Xamarin.Forms.Device.iOS, Host.Ui, Host.Show);
            try
            {
                var screen = Relaunch();
                Assert.Equal("HomeView", Page(screen));
                Assert.Contains("OPEN " + App.Configuration.User.AddressIOS, Run("tap Como chegar"));
            }
            finally
            {
                Xamarin.Forms.Device.PlatformServices = android;
            }
        }
    }
}
