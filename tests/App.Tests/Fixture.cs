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

namespace Tests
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

        public static PhoneHost Host => started.Value.Phone;
        public static Store ServerData => started.Value.Store;
        public static string FirstScreen => started.Value.FirstScreen;

        public static string Run(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
            {
                screen = Host.Run(command);
                if (new[] { "ERROR", "nothing to tap", "nothing named", "refused", "answer the alert first" }.Any(screen.Contains))
                    Assert.Fail($"{command}:\n{screen}");
            }
            return screen;
        }

        public static bool SignedIn
        {
            get
            {
                var signedIn = false;
                Host.Ui.Invoke(() => signedIn = Storage.UserLogedIn);
                return signedIn;
            }
        }

        static object Top => BaseContentPage.Instance.Pages.LastOrDefault();

        /// <summary>
        /// Brings the app to Home, signed in or out, the way a user does: alerts answered, the back
        /// key, the login form and the menu.
        /// </summary>
        public static string Ready(bool signedIn)
        {
            for (var alert = Host.Run("look"); alert.Contains("ALERT"); alert = Host.Run("answer " + Regex.Match(alert, @"ALERT .*\[([^\]]*)\]").Groups[1].Value)) { }
            for (var i = 0; i < 20 && BaseContentPage.Instance.Pages.Count > 1 && !(Top is HomeView); i++)
                Run("back");
            if (Top is LoginView)
                Run("type E-mail " + Email, "type Senha " + Password, "tap Entrar");
            if (signedIn && !SignedIn)
                Run("tap menu.svg", "tap Login", "type E-mail " + Email, "type Senha " + Password, "tap Entrar");
            if (!signedIn && SignedIn)
                Run("tap menu.svg", "tap Logout");
            var home = Run("look");
            Assert.True(Page(home) == "HomeView", home);
            return home;
        }

        /// <summary>
        /// The page on the screen: its first line that is neither indented nor tappable.
        /// </summary>
        public static string Page(string screen) => screen.Split('\n').First(line => line.Length > 0 && char.IsLetter(line[0])).Trim();

        /// <summary>
        /// Saves the app's properties and starts the app anew, as the phone does on the next run.
        /// </summary>
        public static string Relaunch()
        {
            Run("quit");
            Host.Launch(false);
            return Run("look");
        }

        /// <summary>
        /// A day after today on which both workers work (Tuesday to Saturday).
        /// </summary>
        public static DateTime WorkDay(int afterDays = 1)
        {
            var day = DateTime.Today.AddDays(afterDays);
            while (day.DayOfWeek == DayOfWeek.Sunday || day.DayOfWeek == DayOfWeek.Monday)
                day = day.AddDays(1);
            return day;
        }

        /// <summary>
        /// On "Criar agendamento": adds a line with that service and worker on that day at the
        /// first free time offered, and returns that time.
        /// </summary>
        public static DateTime AddLine(string service, string worker, DateTime day)
        {
            Run("tap + Serviço", "tap Selecionar serviço", "tap " + service, "tap Selecionar funcionário", "tap " + worker);
            var hour = Items(Run("date " + day.ToString("yyyy-MM-dd")), "Hora").First();
            var minute = Items(Run("pick Hora " + hour), "Minuto").First();
            Run("pick Minuto " + minute);
            return day.AddHours(int.Parse(hour)).AddMinutes(int.Parse(minute));
        }

        /// <summary>
        /// The items of the last picker with that title on the screen ("Title: choice (items)").
        /// </summary>
        public static string[] Items(string screen, string title) =>
            Regex.Matches(screen, title + @": [^(\n]*\(([^)\n]*)\)").Last().Groups[1].Value.Split(", ", StringSplitOptions.RemoveEmptyEntries);
    }
}
