// Stand-in for Xamarin.Forms.Platform.Android's platform services, written for this project: the
// main thread is the UI loop (Android.OS.Looper.MainLooper), links are printed as "OPEN <uri>".
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Serves Xamarin.Forms' platform calls on the stub UI loop: BeginInvokeOnMainThread,
    /// StartTimer and the animation ticker all post through one Handler on Looper.MainLooper, while
    /// theme, colours, font sizes and view sizes come from fixed values instead of the device.
    /// </summary>
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Handler _handler = new Handler(Looper.MainLooper);

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, whereas Xamarin.Forms on Android reads the night mode of the system
        /// configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            _handler.Post(action);
        }

        /// <summary>Calls callback on the UI thread every interval for as long as it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var delay = (long)interval.TotalMilliseconds;
            Action tick = null;
            tick = () =>
            {
                if (callback())
                    _handler.PostDelayed(tick, delay);
            };
            _handler.PostDelayed(tick, delay);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker(_handler);
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("OPEN " + uri);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>
        /// The size is chosen from size alone; targetElementType and useOldSizes are ignored,
        /// though Xamarin.Forms on Android uses them.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>
        /// There are no native widgets to measure: a view with text asks for 0.6 of its font size a
        /// character by 1.5 of it, plus 8 units of padding each side; any other view for 40 by 40.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var properties = view.GetType().GetProperties();
            var text = properties.FirstOrDefault(p => p.Name == "Text")?.GetValue(view) as string;
            var fontSize = properties.FirstOrDefault(p => p.Name == "FontSize")?.GetValue(view) as double? ?? 14;
            double width = 40, height = 40;
            if (text != null)
            {
                width = text.Length * fontSize * 0.6 + 16;
                height = fontSize * 1.5 + 16;
            }
            return new SizeRequest(new Size(Math.Min(width, widthConstraint), Math.Min(height, heightConstraint)));
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws in this stub, whereas Xamarin.Forms on Android returns a store backed by .NET
            // isolated storage.
            throw new NotSupportedException("There is no isolated storage on this device.");
        }

        public void QuitApplication()
        {
#pragma warning disable CS0618
            (Forms.Context as global::Android.App.Activity)?.Finish();
#pragma warning restore CS0618
        }

        /// <summary>Animation frames: while enabled, signals about every 16 ms on the UI thread.</summary>
        private sealed class LooperTicker : Ticker
        {
            private readonly Handler _handler;
            private readonly Action _frame;
            private bool _enabled;

            public LooperTicker(Handler handler)
            {
                _handler = handler;
                _frame = () =>
                {
                    if (!_enabled)
                        return;
                    SendSignals();
                    _handler.PostDelayed(_frame, 16);
                };
            }

            protected override void EnableTimer()
            {
                if (_enabled)
                    return;
                _enabled = true;
                _handler.PostDelayed(_frame, 16);
            }

            protected override void DisableTimer()
            {
                _enabled = false;
                _handler.RemoveCallbacks(_frame);
            }
        }
    }
}
