// Stands in for the platform half of .NET MAUI (the Windows platform libraries), which plain net10.0 lacks:
// MAUI's Essentials throw NotImplementedInReferenceAssemblyException there. Install puts in plain
// implementations (through MAUI's internal SetCustomImplementation/SetCurrent/SetDefault) and one UI thread.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace BELVADOR.Stubs;

/// <summary>The platform services and the UI thread; the host and the tests call Install first.</summary>
public static class PlatformServices
{
    /// <summary>
    /// Stands in for the platform side of MAUI: Install plugs host versions of the Essentials
    /// services into MAUI and starts one background thread that plays the UI thread, whose
    /// dispatcher, synchronization context and timers all take work from a single queue, while
    /// StartApp and Invoke run app code on that thread and wait for it.
    /// </summary>
    static readonly object Gate = new();
    static UiDispatcher _ui;
    static readonly HostConnectivity Net = new();

    /// <summary>Data folder (app data, cache, preferences, secure storage live under it).</summary>
    public static string DataFolder { get; private set; }
    /// <summary>Folder OpenAppPackageFileAsync reads MauiAsset files from.</summary>
    public static string AppPackageFolder { get; private set; }
    /// <summary>The UI thread's dispatcher (the same one for every thread).</summary>
    public static IDispatcher Dispatcher => _ui;
    public static bool IsUiThread => _ui?.IsUiThread == true;

    /// <summary>
    /// Installs the services; the data folder defaults to LocalApplicationData, the package folder to the
    /// program's folder. Calling it again (e.g. per test) points the folders elsewhere and keeps the UI thread.
    /// </summary>
    public static void Install(string dataFolder = null, string appPackageFolder = null)
    {
        lock (Gate)
        {
            DataFolder = dataFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            AppPackageFolder = appPackageFolder ?? AppContext.BaseDirectory;
            Directory.CreateDirectory(DataFolder);
            if (_ui == null)
            {
                _ui = new UiDispatcher();
                DispatcherProvider.SetCurrent(new Provider());
                Internal(typeof(MainThread), "SetCustomImplementation",
                    new Func<bool>(() => _ui.IsUiThread), new Action<Action>(a => _ui.Dispatch(a)));
            }
            Internal(typeof(Connectivity), "SetCurrent", Net);
            Internal(typeof(AppInfo), "SetCurrent", new HostAppInfo());
            Internal(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
            Internal(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
            DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new HostFontSizes());
            Internal(typeof(FileSystem), "SetCurrent", new HostFileSystem());
            Internal(typeof(Preferences), "SetDefault", new JsonStore("preferences.json"));
            Internal(typeof(SecureStorage), "SetDefault", new JsonStore("securestorage.json"));
            Internal(typeof(Clipboard), "SetDefault", new HostClipboard());
            Internal(typeof(Share), "SetDefault", new HostShare());
            Internal(typeof(Email), "SetDefault", new HostEmail());
            Internal(typeof(Geolocation), "SetDefault", new HostGeolocation());
        }
    }

    /// <summary>What Connectivity reports (Internet at start); a change raises ConnectivityChanged.</summary>
    public static NetworkAccess NetworkAccess { get => Net.NetworkAccess; set => Net.Set(value); }

    /// <summary>Text put on the clipboard; requests the app shared (ShareTextRequest/ShareFileRequest...) and e-mails it composed (EmailMessage).</summary>
    public static string ClipboardText { get; set; }
    public static List<object> Shared { get; } = new();

    /// <summary>Runs the work on the UI thread and waits for it (inline when already there).</summary>
    public static void Invoke(Action work) => Invoke<object>(() => { work(); return null; });

    public static T Invoke<T>(Func<T> work)
    {
        if (IsUiThread) return work();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        _ui.Dispatch(() => { try { done.SetResult(work()); } catch (Exception e) { done.SetException(e); } });
        return done.Task.GetAwaiter().GetResult();
    }

    /// <summary>Runs async work on the UI thread (its awaits come back to it) and waits for it to finish.</summary>
    public static T InvokeAsync<T>(Func<Task<T>> work) => Invoke(work).GetAwaiter().GetResult();
    public static void InvokeAsync(Func<Task> work) => Invoke(work).GetAwaiter().GetResult();

    /// <summary>Waits until the work already posted to the UI thread has run.</summary>
    public static void Settle() => Invoke(() => { });

    /// <summary>Does the host's part of a start on the UI thread: builds the app, creates its window and raises Created and Activated.</summary>
    public static Window StartApp(Func<MauiApp> create) => Invoke(() =>
    {
        var app = create();
        var application = app.Services.GetRequiredService<IApplication>();
        if (application is Application a) Application.Current = a;
        var context = new MauiContext(app.Services);
        if (application is Application b) b.Handler = new HostHandler(context); // animations (ProgressTo, FadeTo) find their animation manager through it
        var window = (Window)application.CreateWindow(new ActivationState(context));
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
        return window;
    });

    static void Internal(Type type, string method, params object[] args) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, args);

    static string DataPath(params string[] parts)
    {
        var path = Path.Combine(new[] { DataFolder }.Concat(parts).ToArray());
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        return path;
    }

    sealed class Provider : IDispatcherProvider
    {
        public IDispatcher GetForCurrentThread() => _ui;
    }

    /// <summary>The UI thread: one loop running posted work, with awaits continuing on it.</summary>
    sealed class UiDispatcher : SynchronizationContext, IDispatcher
    {
        readonly BlockingCollection<Action> _queue = new();
        readonly Thread _thread;

        public UiDispatcher()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == _thread;
        public bool IsDispatchRequired => !IsUiThread;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Console.Error.WriteLine("UI thread: " + e); }
            }
        }

        public bool Dispatch(Action action) { _queue.Add(action); return true; }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer(this);
        public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class Timer : IDispatcherTimer
    {
        static readonly HashSet<Timer> Running = new(); // a running timer stays alive, as a platform timer does
        readonly UiDispatcher _ui;
        System.Threading.Timer _timer;
        public Timer(UiDispatcher ui) => _ui = ui;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            lock (Running) Running.Add(this);
            var period = Interval <= TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : Interval;
            _timer = new System.Threading.Timer(_ => _ui.Dispatch(Fire), null, period, IsRepeating ? period : Timeout.InfiniteTimeSpan);
        }

        void Fire()
        {
            if (_timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
            lock (Running) Running.Remove(this);
        }
    }

    sealed class HostConnectivity : IConnectivity
    {
        /// <summary>
        /// Unlike MAUI, which reads the operating system's network state, access changes here only
        /// through Set, and the only profile is Ethernet.
        /// </summary>
        public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.Ethernet };
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public void Set(NetworkAccess access)
        {
            if (access == NetworkAccess) return;
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }

    sealed class HostAppInfo : IAppInfo
    {
        static AssemblyName App => (AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "BELVADOR")
                                    ?? Assembly.GetEntryAssembly())!.GetName();
        public string PackageName => App.Name;
        public string Name => App.Name;
        public Version Version => App.Version ?? new Version(1, 0, 0, 0);
        public string VersionString => Version.ToString(3);
        public string BuildString => Math.Max(Version.Revision, 0).ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// ShowSettingsUI does nothing and RequestedTheme is always Light, where MAUI opens the
        /// app's settings page and reports the system theme.
        /// </summary>
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    sealed class HostDeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// Model, manufacturer and platform are fixed values, where MAUI reports those of the
        /// device the app runs on.
        /// </summary>
        public string Model => "Host stand-in";
        public string Manufacturer => "BELVADOR";
        public string Name => Environment.MachineName;
        public string VersionString => Environment.OSVersion.Version.ToString();
        public Version Version => Environment.OSVersion.Version;
        public DevicePlatform Platform => DevicePlatform.WinUI; // the platform the app is written for
        public DeviceIdiom Idiom => DeviceIdiom.Desktop;
        public DeviceType DeviceType => DeviceType.Physical;
    }

#pragma warning disable CS0612, CS0618
    sealed class HostFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium or NamedSize.Default or NamedSize.Body => 14,
            NamedSize.Large => 18, NamedSize.Title => 24, NamedSize.Header => 20, _ => 14
        };
    }
#pragma warning restore CS0612, CS0618

    /// <summary>The application's platform handler: only its MauiContext, through which the pages' animations run.</summary>
    sealed class HostHandler(IMauiContext context) : IElementHandler
    {
        public IMauiContext MauiContext => context;
        /// <summary>
        /// Only the MauiContext is real: there is no platform view, and property updates and
        /// commands are ignored, unlike a platform handler.
        /// </summary>
        public object PlatformView => null;
        public IElement VirtualView { get; private set; }
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object args = null) { }
        public void DisconnectHandler() => VirtualView = null;
    }

    sealed class HostDeviceDisplay : IDeviceDisplay
    {
        /// <summary>
        /// A fixed 1920 by 1080 landscape display at density 1 whose change event never fires, and
        /// KeepScreenOn is only stored, where MAUI reads the real screen and keeps it awake.
        /// </summary>
        public bool KeepScreenOn { get; set; }
        public DisplayInfo MainDisplayInfo => new(1920, 1080, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
    }

    sealed class HostFileSystem : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(DataFolder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(DataFolder, "appdata")).FullName;
        string Package(string file) => Path.Combine(AppPackageFolder, file.Replace('\\', '/'));
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Package(filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Package(filename)));
    }

    /// <summary>Preferences and SecureStorage: string values per shared name, kept in a JSON file in the data folder.</summary>
    sealed class JsonStore : IPreferences, ISecureStorage
    {
        readonly string _file;
        public JsonStore(string file) => _file = file;

        Dictionary<string, Dictionary<string, string>> Load()
        {
            var path = DataPath(_file);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? new()
                : new();
        }

        void Change(string shared, Action<Dictionary<string, string>> change)
        {
            lock (this)
            {
                var all = Load();
                if (!all.TryGetValue(shared ?? "", out var values)) all[shared ?? ""] = values = new();
                change(values);
                File.WriteAllText(DataPath(_file), JsonSerializer.Serialize(all));
            }
        }

        string Read(string key, string shared)
        {
            lock (this) return Load().TryGetValue(shared ?? "", out var v) && v.TryGetValue(key, out var s) ? s : null;
        }

        public bool ContainsKey(string key, string sharedName = null) => Read(key, sharedName) != null;
        public void Remove(string key, string sharedName = null) => Change(sharedName, v => v.Remove(key));
        public void Clear(string sharedName = null) => Change(sharedName, v => v.Clear());

        public void Set<T>(string key, T value, string sharedName = null) => Change(sharedName, v =>
        {
            if (value == null) v.Remove(key);
            else v[key] = value switch
            {
                DateTime d => d.ToString("O", CultureInfo.InvariantCulture),
                DateTimeOffset d => d.ToString("O", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
        });

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            var s = Read(key, sharedName);
            if (s == null) return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object value = type == typeof(DateTime) ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(s, CultureInfo.InvariantCulture)
                : Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            return (T)value;
        }

        public Task<string> GetAsync(string key) => Task.FromResult(Read(key, null));
        public Task SetAsync(string key, string value) { Set(key, value); return Task.CompletedTask; }
        public bool Remove(string key) { var had = ContainsKey(key); Remove(key, null); return had; }
        public void RemoveAll() => Clear(null);
    }

    sealed class HostClipboard : IClipboard
    {
        /// <summary>
        /// The clipboard is the process-wide ClipboardText string, not the system clipboard MAUI
        /// uses.
        /// </summary>
        public bool HasText => !string.IsNullOrEmpty(ClipboardText);
        public Task SetTextAsync(string text)
        {
            ClipboardText = text;
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
        public Task<string> GetTextAsync() => Task.FromResult(ClipboardText);
        public event EventHandler<EventArgs> ClipboardContentChanged;
    }

    sealed class HostShare : IShare
    {
        /// <summary>
        /// Share requests are only recorded in Shared, and no share sheet is shown as on a
        /// platform.
        /// </summary>
        Task Add(object request) { lock (Shared) Shared.Add(request); return Task.CompletedTask; }
        public Task RequestAsync(ShareTextRequest request) => Add(request);
        public Task RequestAsync(ShareFileRequest request) => Add(request);
        public Task RequestAsync(ShareMultipleFilesRequest request) => Add(request);
    }

    /// <summary>The mail client: takes the composed message as a share is taken.</summary>
    sealed class HostEmail : IEmail
    {
        public bool IsComposeSupported => true;
        /// <summary>
        /// The message is recorded in Shared and no mail client opens, unlike MAUI.
        /// </summary>
        public Task ComposeAsync(EmailMessage message) { lock (Shared) Shared.Add(message); return Task.CompletedTask; }
    }

    /// <summary>No location device: no location, and listening fails.</summary>
    sealed class HostGeolocation : IGeolocation
    {
        /// <summary>
        /// Always null and never enabled, so callers get no location, where MAUI asks the
        /// platform's location service.
        /// </summary>
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult<Location>(null);
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken token) => Task.FromResult<Location>(null);
        public bool IsListeningForeground => false;
        public bool IsEnabled => false;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
        public void StopListeningForeground() { }
    }
}
