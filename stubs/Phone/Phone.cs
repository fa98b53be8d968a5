// Stand-in for the phone platform (the Android and iOS projects that start App.App, and the
// phone's screen): it starts the app as the platform's activity does, shows the screen as text
// and takes the user's taps and typing as commands, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.Helpers;
using App.UI;
using App.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class PhoneHost
    {
        public UiThread Ui { get; } = new UiThread();
        public PropertiesFile Properties { get; } = new PropertiesFile(Path.Combine(AppContext.BaseDirectory, "properties.json"));
        readonly CountingHandler http = new CountingHandler();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly StringBuilder shown = new StringBuilder();
        (string Prompt, Action<string> Answer)? question;

        public static void Main(string[] args)
        {
            var phone = Start(args);
            Console.Write(phone.Run("look"));
            for (string line; (line = Console.ReadLine()) != null;)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.Write(phone.Run(line));
                if (line.Trim() == "quit")
                    return;
            }
            phone.Run("quit");
        }

        /// <summary>
        /// Starts the app as the platform's activity does: --api URL points HttpService at the
        /// server, --ios runs as iOS, --push EVENTID launches it from that event's notification.
        /// </summary>
        public static PhoneHost Start(params string[] args)
        {
            string Option(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            var push = Option("--push", null);

            var phone = new PhoneHost();
            phone.Ui.Failed += e => phone.Show("ERROR " + e);
            Device.PlatformServices = new PlatformServices(args.Contains("--ios") ? Device.iOS : Device.Android, phone.Ui, phone.Show);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(phone.Properties);
            DependencyService.RegisterSingleton<App.Services.IFacebookLogin>(new FacebookLogin(phone));
            DependencyService.RegisterSingleton<App.Services.IGmailLogin>(new GmailLogin(phone));
            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, alert) => phone.alerts.Add(alert));

            App.App.ScreenWidth = 360;
            App.App.ScreenHeight = 640;
            HttpService.BaseURI = Option("--api", "http://127.0.0.1:5080/api");
            HttpService.Client = new HttpClient(phone.http);
            phone.Launch(push != null);
            if (push != null)
                phone.Run("push " + push);
            phone.Settle();
            return phone;
        }

        /// <summary>
        /// Creates and starts the app as the platform's activity does; load shows loading first,
        /// as when launched from a notification.
        /// </summary>
        public void Launch(bool load) => Ui.Invoke(() =>
        {
            var app = new App.App(load);
            app.MainPage.IsPlatformEnabled = true;
            app.SendStart();
        });

        /// <summary>
        /// Runs one command, waits until the app has settled and returns what was shown meanwhile
        /// and the screen.
        /// </summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                if (question is var (_, answer))
                {
                    question = null;
                    Ui.Invoke(() => answer(line.Trim()));
                }
                else if (alerts.Any() && !new[] { "answer", "look", "quit" }.Contains(words[0]))
                    Show("answer the alert first");
                else
                    Ui.Invoke(() => Do(words[0], rest));
            }
            catch (Exception e)
            {
                Show("ERROR " + e);
            }
            Settle();
            string screen = Screen();
            lock (shown)
            {
                screen = shown + screen;
                shown.Clear();
            }
            return screen;
        }

        void Do(string verb, string rest)
        {
            var page = BaseContentPage.Instance;
            // A trailing #N reaches the Nth of the matching elements, in screen order.
            int? nth = null;
            var mark = rest.LastIndexOf(" #");
            if (mark >= 0 && int.TryParse(rest.Substring(mark + 2), out var n) && n > 0)
            {
                nth = n;
                rest = rest.Substring(0, mark).Trim();
            }
            var pair = rest.Split(' ', 2);
            var value = pair.Length > 1 ? pair[1] : "";
            switch (verb)
            {
                case "tap":
                    Tap(rest, nth);
                    break;
                case "type":
                    Use<Entry>(entry => Same(entry.Placeholder, pair[0]), pair[0], nth, entry => entry.Text = value);
                    break;
                case "pick":
                    Use<Picker>(picker => Same(picker.Title, pair[0]), pair[0], nth, picker =>
                    {
                        var index = picker.Items.IndexOf(value);
                        if (index < 0)
                            Show($"refused: {pair[0]} has no \"{value}\"");
                        else
                            picker.SelectedIndex = index;
                    });
                    break;
                case "date":
                    Use<DatePicker>(picker => true, "date", null, picker => picker.Date = DateTime.Parse(rest));
                    break;
                case "back":
                    // When no page handles back, Xamarin.Forms on Android lets the activity handle
                    // it and the app leaves the screen; this stub only prints a notice and keeps
                    // the app running, so later commands still reach the same page.
                    if (!page.SendBackButtonPressed())
                        Show("back not handled by the app: the phone leaves it");
                    break;
                case "push":
                    Microsoft.AppCenter.Push.Push.Deliver(new Dictionary<string, string> { ["eventID"] = rest });
                    break;
                case "answer":
                    var alert = alerts.FirstOrDefault();
                    if (alert == null || !Same(alert.Accept, rest) && !Same(alert.Cancel, rest))
                    {
                        Show($"refused: no alert button \"{rest}\"");
                        break;
                    }
                    alerts.Remove(alert);
                    alert.SetResult(Same(alert.Accept, rest));
                    break;
                case "look":
                    break;
                case "quit":
                    Application.Current.SavePropertiesAsync();
                    break;
                default:
                    Show("commands: tap TEXT, type PLACEHOLDER TEXT, pick TITLE ITEM (each may end in #N), date YYYY-MM-DD, back, push EVENTID, answer TEXT, look, quit");
                    break;
            }
        }

        /// <summary>
        /// Taps a Button by its text, or else the nearest tappable element holding that text, icon
        /// file name or type name; the first that can be used, or the Nth when given.
        /// </summary>
        void Tap(string text, int? nth)
        {
            var targets = Elements().Where(element => Holds(element, text))
                .Select(element => element is Button ? element : Ancestors(element).FirstOrDefault(IsTappable))
                .Where(target => target != null).Distinct().ToList();
            var found = Choose(targets, nth);
            if (found is Button button)
                ((IButtonController)button).SendClicked();
            else if (found is View view)
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(view);
            else
                Show(targets.Count >= (nth ?? 1) ? $"refused: \"{text}\" is disabled" : $"nothing to tap: \"{text}\"");
        }

        void Use<T>(Func<T, bool> match, string name, int? nth, Action<T> action) where T : View
        {
            var found = Elements().OfType<T>().Where(match).ToList();
            var target = Choose(found, nth);
            if (target != null)
                action(target);
            else
                Show(found.Count >= (nth ?? 1) ? $"refused: \"{name}\" is disabled" : $"nothing named \"{name}\"");
        }

        static T Choose<T>(List<T> found, int? nth) where T : Element =>
            (nth == null ? found : found.Skip(nth.Value - 1).Take(1)).FirstOrDefault(IsEnabled);

        public void Show(string line)
        {
            lock (shown)
                shown.AppendLine(line);
        }

        /// <summary>
        /// Asks the user; the next line typed is the answer.
        /// </summary>
        public void Ask(string prompt, Action<string> answer) => question = (prompt, answer);

        /// <summary>
        /// Waits until the UI thread has nothing to do and no request is on its way, neither a
        /// task of HttpService nor a call through the phone's HTTP stack.
        /// </summary>
        public void Settle()
        {
            var tasks = typeof(HttpService).GetProperties().Where(property => typeof(Task).IsAssignableFrom(property.PropertyType)).ToList();
            var quietSince = DateTime.UtcNow;
            for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline; Thread.Sleep(10))
            {
                if (!Ui.IsIdle || !http.IsIdle || tasks.Any(property => property.GetValue(null) is Task task && !task.IsCompleted))
                    quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(150))
                    return;
            }
        }

        /// <summary>
        /// The screen as text: the page with its banner and loading overlay, the menu while shown,
        /// the alerts and the question waiting for an answer. "*" marks what can be tapped.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            Ui.Invoke(() =>
            {
                var page = BaseContentPage.Instance;
                Write(((ContentPage)page).Content, 0, text);
                if (page.SlideMenu?.IsShown == true)
                {
                    text.AppendLine("MENU");
                    Write(page.SlideMenu, 1, text);
                }
                foreach (var alert in alerts)
                    text.AppendLine($"ALERT {alert.Title}: {alert.Message} " + string.Concat(new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]")));
            });
            if (question is var (prompt, _))
                text.AppendLine("ASK " + prompt);
            return text.ToString();
        }

        static void Write(Element element, int depth, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var line = Describe(element) ?? (IsTappable(element) ? element.GetType().Name : null);
            if (line != null)
            {
                text.Append(' ', 2 * depth).Append(IsTappable(element) ? "* " : "").Append(line).AppendLine(IsEnabled(element) ? "" : " (disabled)");
                depth++;
            }
            foreach (var child in Children(element))
                Write(child, depth, text);
        }

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return string.IsNullOrEmpty(label.Text) ? null : label.Text;
                case Button button:
                    return $"[{button.Text?.Trim()}]";
                case Entry entry:
                    return $"{entry.Placeholder}: " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text);
                case Picker picker:
                    return $"{picker.Title}: {picker.SelectedItem} ({string.Join(", ", picker.Items)})";
                case DatePicker date:
                    return $"date: {date.Date:yyyy-MM-dd}";
                case Icon icon:
                    return icon.FileName;
                case Layout _:
                    // Containers stay silent, but for the app's own screens.
                    return element.GetType().Namespace.StartsWith("App.Views") ? element.GetType().Name : null;
                default:
                    return element.GetType().Name;
            }
        }

        IEnumerable<Element> Elements()
        {
            var page = BaseContentPage.Instance;
            var menu = page.SlideMenu?.IsShown == true ? Flatten(page.SlideMenu) : Enumerable.Empty<Element>();
            return menu.Concat(Flatten(((ContentPage)page).Content));
        }

        static IEnumerable<Element> Flatten(Element element) => element is VisualElement visual && !visual.IsVisible
            ? Enumerable.Empty<Element>()
            : new[] { element }.Concat(Children(element).SelectMany(Flatten));

        // An element added to a second parent has left the first, as on the phone.
        static IEnumerable<Element> Children(Element element) =>
            ((IElementController)element).LogicalChildren.Where(child => child.Parent == element).ToList();

        static IEnumerable<Element> Ancestors(Element element)
        {
            for (; element != null; element = element.Parent)
                yield return element;
        }

        static bool IsTappable(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool IsEnabled(Element element) => Ancestors(element).OfType<VisualElement>().All(visual => visual.IsEnabled);

        static bool Holds(Element element, string text)
        {
            switch (element)
            {
                case Button button: return Same(button.Text, text);
                case Label label: return Same(label.Text, text);
                case Icon icon: return Same(icon.FileName, text);
                default: return Same(element.GetType().Name, text);
            }
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
