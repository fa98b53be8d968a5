// Stand-in for the phone platform: the services Xamarin.Forms asks of Android or iOS, on one UI
// thread of this console program.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The UI thread: runs posted work one piece at a time, and is the SynchronizationContext on
    /// which the app's awaits resume.
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending;

        public event Action<Exception> Failed;

        public UiThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var work in queue.GetConsumingEnumerable())
                {
                    try { work(); }
                    catch (Exception e) { Failed?.Invoke(e); }
                    finally { Interlocked.Decrement(ref pending); }
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public bool IsIdle => pending == 0;

        public override void Post(SendOrPostCallback callback, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add(() => callback(state));
        }

        /// <summary>
        /// Runs the work on the UI thread and waits for it; its exception is thrown here.
        /// </summary>
        public override void Send(SendOrPostCallback callback, object state)
        {
            if (IsCurrent)
            {
                callback(state);
                return;
            }
            var done = new TaskCompletionSource<bool>();
            Post(_ =>
            {
                try { callback(state); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Send(_ => action(), null);
    }

    public class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;
        readonly Action<string> show;

        public PlatformServices(string runtimePlatform, UiThread ui, Action<string> show)
        {
            RuntimePlatform = runtimePlatform;
            this.ui = ui;
            this.show = show;
        }

        public string RuntimePlatform { get; }
        public bool IsInvokeRequired => !ui.IsCurrent;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);
        public void OpenUriAction(Uri uri) => show("OPEN " + uri);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public void QuitApplication() { }

        // The app uses no timers, animations or pictures from the web.
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Keeps Application.Current.Properties in a file, as the phone keeps them across runs.
    /// </summary>
    public class PropertiesFile : IDeserializer
    {
        public string Path { get; }

        public PropertiesFile(string path) => Path = path;

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(
            File.Exists(Path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path)) : new Dictionary<string, object>());

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(Path, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The phone's HTTP stack; it counts the requests still on their way, so the screen is read
    /// only once they are answered.
    /// </summary>
    public class CountingHandler : DelegatingHandler
    {
        int inFlight;

        public CountingHandler() : base(new HttpClientHandler()) { }

        public bool IsIdle => inFlight == 0;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref inFlight);
            try { return await base.SendAsync(request, cancellationToken); }
            finally { Interlocked.Decrement(ref inFlight); }
        }
    }
}
