using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Helpers;
using App.Views;
using App.Views.Home;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Phone;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// The server replacement on a free loopback port and the app on the phone stand-in, started
    /// once for the whole run, since the app keeps its state in statics.
    /// </summary>
    public static class Fixture
    {
        public const string Email = "cliente@exemplo.com";
        public const string Password = "senha123";

        static readonly Lazy<(PhoneHost Phone, Store Store, string FirstScreen)> started = new Lazy<(PhoneHost, Store, string)>(() =>
        {
            var server = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            File.Delete(Path.Combine(AppContext.BaseDirectory, "properties.json"));
            var phone = PhoneHost.Start("--api", server.Urls.First() + "/api");
            return (phone, server.Services.GetRequiredService<Store>(), phone.Run("look"));
        });

        public static PhoneHost Phone => started.Value.Phone;
        public static Store Store => started.Value.Store;
        public static string FirstScreen => started.Value.FirstScreen;

        public static string Run(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
            {
                screen = Phone.Run(command);
                Assert.DoesNotContain("ERROR", screen);
                Assert.DoesNotContain("nothing to tap", screen);
                Assert.DoesNotContain("refused", screen);
            }
            return screen;
        }

        public static bool SignedIn
        {
            get
            {
                var signedIn = false;
                Phone.Ui.Invoke(() => signedIn = Storage.UserLogedIn);
                return signedIn;
            }
        }

        static object Top => BaseContentPage.Instance.Pages.LastOrDefault();

        /// <summary>
        /// Brings the app to Home, signed in or out, the way a user does: the back key, the login
        /// form and the menu.
        /// </summary>
        public static string Ready(bool signedIn)
        {
            while (BaseContentPage.Instance.Pages.Count > 1 && !(Top is HomeView))
                Run("back");
            if (Top is LoginView)
                Run("type E-mail " + Email, "type Senha " + Password, "tap Entrar");
            if (signedIn && !SignedIn)
                Run("tap menu.svg", "tap Login", "type E-mail " + Email, "type Senha " + Password, "tap Entrar");
            if (!signedIn && SignedIn)
                Run("tap menu.svg", "tap Logout");
            var home = Run("look");
            Assert.StartsWith("HomeView", home);
            return home;
        }

        /// <summary>
        /// The items of the picker with that title on the screen, as "Title: choice (items)" shows them.
        /// </summary>
        public static string[] Items(string screen, string title) =>
            Regex.Match(screen, title + @": [^(\n]*\(([^)\n]*)\)").Groups[1].Value.Split(", ", StringSplitOptions.RemoveEmptyEntries);
    }
}
