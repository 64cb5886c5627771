// Stand-in for the Android device, written for this project. It launches the app's MainActivity as
// Android does, runs the UI thread (Android.OS.Looper.MainLooper) and acts on the screen as a user
// would, one typed command at a time: show, click, type, pick/select, key, touch, longpress, answer,
// back, wait, quit. Everything printed while a command runs (the stand-in's ALERT/OPEN/FINISHED
// lines included) goes to stdout and is returned by Run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ControlLib.Controls;
using TowerOperator.Droid;
using Xamarin.Forms;
using AndroidPlatform = Xamarin.Forms.Platform.Android.Platform;
using KeyEvent = Android.Views.KeyEvent;
using KeyEventActions = Android.Views.KeyEventActions;
using Keycode = Android.Views.Keycode;
using Looper = Android.OS.Looper;
using MotionEvent = Android.Views.MotionEvent;
using MotionEventActions = Android.Views.MotionEventActions;
using NativeMap = ControlLib.Droid.Controls.TrackMapControl;
using SystemClock = Android.OS.SystemClock;
using WifiManager = Android.Net.Wifi.WifiManager;

namespace AndroidHost
{
    public class Device
    {
        private static Capture _capture;
        private readonly List<Exception> _crashes = new List<Exception>();

        private Device(MainActivity activity)
        {
            Activity = activity;
        }

        /// <summary>The running activity.</summary>
        public MainActivity Activity { get; }

        /// <summary>The page on screen (the application's MainPage).</summary>
        public Page Main => Looper.MainLooper.Invoke(() => Xamarin.Forms.Application.Current?.MainPage);

        /// <summary>What was printed while the app started.</summary>
        public string StartOutput { get; private set; }

        /// <summary>Exceptions that escaped the app's code on the UI thread so far.</summary>
        public IReadOnlyList<Exception> Crashes => _crashes;

        /// <summary>True once the activity finished or "quit" was given; later commands do nothing.</summary>
        public bool Ended { get; private set; }

        /// <summary>
        /// Starts the app as Android does. Options: --wifi NAME,NAME (the WiFi networks in range).
        /// </summary>
        public static Device Start(params string[] args)
        {
            if (_capture == null)
            {
                _capture = new Capture(Console.Out);
                Console.SetOut(_capture);
            }
            lock (WifiManager.AvailableSsids)
            {
                // The networks in range are exactly the names given here, replacing those of an
                // earlier Start, whereas on a device they come from a WiFi scan.
                WifiManager.AvailableSsids.Clear();
                for (var i = 0; i < args.Length; i++)
                {
                    if (args[i] == "--wifi" && i + 1 < args.Length)
                        WifiManager.AvailableSsids.AddRange(args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                    else
                        Console.WriteLine("error: unknown option " + args[i]);
                }
            }
            var device = new Device(global::Android.App.Activity.Launch<MainActivity>());
            device.Settle();
            device.StartOutput = _capture.Take();
            return device;
        }

        /// <summary>
        /// Runs one command line and returns what was printed since the previous command ended.
        /// </summary>
        public string Run(string commandLine)
        {
            var line = (commandLine ?? "").Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                if (Ended)
                    Console.WriteLine("error: the app has ended");
                else
                {
                    try
                    {
                        Execute(line);
                    }
                    catch (HostError e)
                    {
                        Console.WriteLine("error: " + e.Message);
                    }
                    Settle();
                }
            }
            return _capture.Take();
        }

        /// <summary>The view with this x:Name, or null.</summary>
        public VisualElement Find(string name)
        {
            return Looper.MainLooper.Invoke(() => Snapshot().FirstOrDefault(n => n.Name == name)?.Element as VisualElement);
        }

        private void Execute(string line)
        {
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            command = command.ToLowerInvariant();
            // An alert is modal: the page behind it takes no input until it is answered; Back
            // cancels it.
            if (AndroidPlatform.PendingAlert != null &&
                new[] { "click", "type", "pick", "select", "key", "back", "touch", "longpress" }.Contains(command))
            {
                var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (command == "back" || (words.Length > 0 && words[0].Equals("Back", StringComparison.OrdinalIgnoreCase) && !words.Contains("down")))
                    AndroidPlatform.AnswerAlert(false);
                else
                    Console.WriteLine("note: an alert is on screen, answer it first");
                return;
            }
            switch (command)
            {
                case "show":
                    foreach (var text in Looper.MainLooper.Invoke(Show))
                        Console.WriteLine(text);
                    break;
                case "click":
                    Click(Unquote(rest));
                    break;
                case "type":
                    TypeText(rest);
                    break;
                case "pick":
                case "select":
                    Choose(rest);
                    break;
                case "key":
                    Key(rest);
                    break;
                case "back":
                    Key("Back");
                    break;
                case "touch":
                    Touch(rest);
                    break;
                case "longpress":
                    LongPress(Unquote(rest));
                    break;
                case "answer":
                    if (rest != "yes" && rest != "no")
                        throw new HostError("answer yes or answer no");
                    if (!AndroidPlatform.AnswerAlert(rest == "yes"))
                        Console.WriteLine("note: no alert on screen");
                    break;
                case "wait":
                    if (!int.TryParse(rest, out var ms) || ms < 0)
                        throw new HostError("wait MS");
                    Thread.Sleep(ms);
                    break;
                case "quit":
                    Ended = true;
                    break;
                default:
                    throw new HostError("unknown command " + command);
            }
        }

        /// <summary>
        /// Lets the UI thread finish what is due, reports new crashes, and ends when the activity has
        /// finished.
        /// </summary>
        private void Settle()
        {
            // Work handed to the thread pool (Task.Run) often posts back to the UI thread, so this
            // waits, for up to 2 s, until the pool too has been quiet for a moment. A network wait
            // is not seen: "wait MS" lets it end.
            var deadline = Environment.TickCount64 + 2000;
            long completed;
            do
            {
                completed = ThreadPool.CompletedWorkItemCount;
                if (!Looper.MainLooper.WaitIdle())
                    Console.WriteLine("note: the UI thread is still busy after 10 s");
                Thread.Sleep(10);
            } while ((ThreadPool.PendingWorkItemCount > 0 || ThreadPool.CompletedWorkItemCount != completed) &&
                     Environment.TickCount64 < deadline);
            Looper.MainLooper.WaitIdle();
            foreach (var crash in Looper.MainLooper.TakeCrashes())
                Crashed(crash);
            // Ended follows the activity's IsFinishing, so once it finishes no later command runs,
            // even though on Android the process can outlive its finished activity.
            if (Activity.IsFinishing)
                Ended = true;
        }

        private void Crashed(Exception crash)
        {
            _crashes.Add(crash);
            Console.WriteLine("CRASH " + crash.GetType().Name + ": " + crash.Message);
        }

        /// <summary>Runs the app's code on the UI thread; what it throws is a crash, as on Android.</summary>
        private void App(Action action)
        {
            try
            {
                Looper.MainLooper.Invoke(action);
            }
            catch (Exception crash)
            {
                // Unlike Android, which ends the process on an uncaught exception on the main
                // thread, this prints a logcat-style line, records the crash and lets the app keep
                // running.
                Console.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main" + Environment.NewLine + crash);
                Crashed(crash);
            }
        }

        private void Click(string name)
        {
            var node = Target(name, e => e is Button || e is ImageButton, "button");
            if (Usable(node, "tapped"))
                App(() =>
                {
                    // The Clicked event is raised on the Forms element directly, whereas on
                    // Android a tap reaches the native button as touch events, which this skips
                    // along with any pressed state.
                    if (node.Element is Button button)
                        button.SendClicked();
                    else
                        ((ImageButton)node.Element).SendClicked();
                });
        }

        private void LongPress(string name)
        {
            var node = Target(name, e => e is ImageControl, "image button");
            if (Usable(node, "pressed"))
                App(() => ((ImageControl)node.Element).SendLongPressed());
        }

        private void TypeText(string rest)
        {
            var name = FirstWord(rest, out var text);
            var node = Target(name, e => e is InputView, "entry");
            // The whole text is assigned in one step, so the entry changes once rather than key by
            // key as typing on Android would, and no soft keyboard takes part.
            if (Usable(node, "typed into"))
                App(() => ((InputView)node.Element).Text = text);
        }

        /// <summary>Chooses a picker item or taps a list row, given its text or its index.</summary>
        private void Choose(string rest)
        {
            var name = FirstWord(rest, out var item);
            var node = Target(name, e => e is Picker || e is ListView, "picker or list");
            if (!Usable(node, "changed"))
                return;
            var texts = Looper.MainLooper.Invoke(() => node.Element is Picker picker
                ? picker.Items.ToList()
                : Rows((ListView)node.Element).ToList());
            var index = IndexOf(texts, item, StringComparison.Ordinal);
            if (index < 0)
                index = IndexOf(texts, item, StringComparison.OrdinalIgnoreCase);
            if (index < 0 && int.TryParse(item, out var number) && number >= 0 && number < texts.Count)
                index = number;
            if (index < 0)
                throw new HostError(name + " has no item " + item);
            // The index is set or the row tap raised directly, so no picker dialog opens and no
            // native list row is touched as it would be by a tap on Android.
            App(() =>
            {
                if (node.Element is Picker picker)
                    picker.SelectedIndex = index;
                else
                    ((ListView)node.Element).NotifyRowTapped(index, null);
            });
        }

        /// <summary>A row's text matches the item as a whole or by one of its " | " parts.</summary>
        private static int IndexOf(List<string> texts, string item, StringComparison comparison)
        {
            return texts.FindIndex(t => string.Equals(t, item, comparison) ||
                                        t.Split(" | ").Any(part => string.Equals(part, item, comparison)));
        }

        /// <summary>"key KEY" presses and releases a key; "key KEY down" or "key KEY up" does one half.</summary>
        private void Key(string rest)
        {
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Length > 2 || (parts.Length == 2 && parts[1] != "down" && parts[1] != "up") ||
                char.IsDigit(parts[0][0]) || !Enum.TryParse<Keycode>(parts[0], true, out var code))
                throw new HostError("key KEY [down|up], KEY an Android key code name such as CtrlLeft, Z, DpadLeft, Del");
            // Key events go straight to the activity's OnKeyDown and OnKeyUp, with no repeats and
            // only an idle wait between them, whereas Android dispatches keys through the focused
            // view first.
            if (parts.Length == 1 || parts[1] == "down")
                App(() => Activity.OnKeyDown(code, new KeyEvent(KeyEventActions.Down, code)));
            if (parts.Length == 1)
                Looper.MainLooper.WaitIdle();
            if (parts.Length == 1 || parts[1] == "up")
                App(() => Activity.OnKeyUp(code, new KeyEvent(KeyEventActions.Up, code)));
        }

        /// <summary>
        /// A tap (down, up 50 ms later) or a drag on the native map view: the moves come 250 ms after
        /// the down, in five steps, then the up.
        /// </summary>
        private void Touch(string rest)
        {
            var numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN)
                .ToArray();
            if ((numbers.Length != 2 && numbers.Length != 4) || numbers.Any(float.IsNaN))
                throw new HostError("touch X Y, or touch X1 Y1 X2 Y2 for a drag");
            var map = Looper.MainLooper.Invoke(() =>
            {
                var node = Snapshot().Where(n => n.Element is TrackMapControl).OrderBy(n => n.Name == "TrackMap" ? 0 : 1)
                    .FirstOrDefault(n => n.Visible);
                if (node == null)
                    throw new HostError("the map is not on screen");
                return AndroidPlatform.GetRenderer((VisualElement)node.Element)?.View as NativeMap
                       ?? throw new HostError("the map has no native view");
            });
            var downTime = SystemClock.UptimeMillis();
            // Each event goes straight to the native map view's OnTouchEvent with real uptime
            // stamps, whereas Android dispatches touches from the window down the view hierarchy,
            // so parents that would intercept them see nothing here.
            Action<MotionEventActions, float, float> send = (action, x, y) =>
                App(() => map.OnTouchEvent(MotionEvent.Obtain(downTime, SystemClock.UptimeMillis(), action, x, y)));
            send(MotionEventActions.Down, numbers[0], numbers[1]);
            if (numbers.Length == 2)
            {
                Thread.Sleep(50);
                send(MotionEventActions.Up, numbers[0], numbers[1]);
                return;
            }
            // A drag is a 250 ms pause and then five moves 20 ms apart, far fewer than a finger
            // gives on Android, and the spacing depends on Thread.Sleep on the host.
            Thread.Sleep(250);
            const int steps = 5;
            for (var i = 1; i <= steps; i++)
            {
                send(MotionEventActions.Move, numbers[0] + (numbers[2] - numbers[0]) * i / steps,
                    numbers[1] + (numbers[3] - numbers[1]) * i / steps);
                Thread.Sleep(20);
            }
            send(MotionEventActions.Up, numbers[2], numbers[3]);
        }

        /// <summary>A view that is hidden or disabled is not acted on; a note says so.</summary>
        private static bool Usable(Node node, string what)
        {
            if (!node.Visible || !node.Enabled)
            {
                Console.WriteLine("note: " + node.Title + " is " + (node.Visible ? "disabled" : "hidden") + ", not " + what);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The view a command means: by x:Name, else by the text of a button or of the label in front
        /// of an unnamed input; a visible and enabled one first.
        /// </summary>
        private static Node Target(string name, Func<Element, bool> fits, string kind)
        {
            if (name.Length == 0)
                throw new HostError("which " + kind + "?");
            return Looper.MainLooper.Invoke(() =>
            {
                var nodes = Snapshot();
                foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                {
                    var found = nodes.Where(n => string.Equals(n.Name, name, comparison) ||
                                                 (n.Name == null && string.Equals(n.Label, name, comparison)) ||
                                                 (n.Element is Button b && string.Equals(b.Text, name, comparison)))
                        .ToList();
                    if (found.Count == 0)
                        continue;
                    var fitting = found.Where(n => fits(n.Element)).ToList();
                    if (fitting.Count == 0)
                        throw new HostError(name + " is a " + found[0].Element.GetType().Name + ", not a " + kind);
                    return fitting.FirstOrDefault(n => n.Visible && n.Enabled) ?? fitting.FirstOrDefault(n => n.Visible) ?? fitting[0];
                }
                throw new HostError("no " + kind + " " + name);
            });
        }

        private sealed class Node
        {
            public Element Element;
            public string Name;
            public string Label;
            public int Depth;
            public bool Visible;
            public bool Enabled;

            public string Title => Name ?? (Label != null ? Quote(Label) : Element is Button b ? Quote(b.Text) : "-");
        }

        /// <summary>
        /// The views of the page on screen in tree order, on the UI thread. A view is visible (or
        /// enabled) when it and all its parents are.
        /// </summary>
        private static List<Node> Snapshot()
        {
            var nodes = new List<Node>();
            Page page = Xamarin.Forms.Application.Current?.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            if (page != null)
                Walk(page, nodes, true, true, 0);
            return nodes;
        }

        private static void Walk(Element element, List<Node> nodes, bool visible, bool enabled, int depth)
        {
            if (element is VisualElement visual)
            {
                visible &= visual.IsVisible;
                enabled &= visual.IsEnabled;
            }
            // XAML gives a view with an x:Name that name as its StyleId.
            var node = new Node { Element = element, Name = element.StyleId, Depth = depth, Visible = visible, Enabled = enabled };
            if (node.Name == null && (element is InputView || element is Picker || element is ListView || element is ImageButton))
                node.Label = LabelInFront(element);
            nodes.Add(node);
            if (element is ListView)
                return;
            if (Shown(node))
                depth++;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, nodes, visible, enabled, depth);
        }

        /// <summary>In a Grid the first label to the left in the same row; elsewhere the label just before.</summary>
        private static string LabelInFront(Element element)
        {
            if (!(element is View view) || !(element.Parent is Layout<View> parent))
                return null;
            var label = parent is Grid
                ? parent.Children.OfType<Label>().FirstOrDefault(l => Grid.GetRow(l) == Grid.GetRow(view) && Grid.GetColumn(l) < Grid.GetColumn(view))
                : parent.Children.Take(parent.Children.IndexOf(view)).OfType<Label>().LastOrDefault();
            return string.IsNullOrEmpty(label?.Text) ? null : label.Text;
        }

        /// <summary>Named views, and unnamed ones a user reads or acts on.</summary>
        private static bool Shown(Node node)
        {
            var e = node.Element;
            return node.Name != null || e is Button || e is ImageButton || e is InputView || e is Picker ||
                   e is ListView || e is ProgressBar || e is TrackMapControl || (e is Label l && !string.IsNullOrEmpty(l.Text));
        }

        private static List<string> Show()
        {
            var lines = new List<string>();
            var alert = AndroidPlatform.PendingAlert;
            if (alert != null)
                lines.Add("ALERT " + alert.Title + " | " + alert.Message + " | " + alert.Accept + " | " + alert.Cancel);
            foreach (var node in Snapshot().Where(n => n.Visible && Shown(n)))
            {
                var indent = new string(' ', 2 * node.Depth);
                var text = new StringBuilder(indent + node.Title + " " + node.Element.GetType().Name);
                IEnumerable<string> items = null;
                var selected = -1;
                switch (node.Element)
                {
                    case Label label:
                        text.Append(' ').Append(Quote(label.Text)).Append(ColorText(label.TextColor));
                        break;
                    case Button button:
                        text.Append(' ').Append(Quote(button.Text)).Append(ColorText(button.TextColor));
                        break;
                    case InputView input:
                        text.Append(' ').Append(Quote(input.Text));
                        break;
                    case Picker picker:
                        items = picker.Items.ToList();
                        selected = picker.SelectedIndex;
                        text.Append(' ').Append(Quote(selected >= 0 && selected < picker.Items.Count ? picker.Items[selected] : ""));
                        break;
                    case ListView list:
                        items = Rows(list);
                        selected = list.SelectedItem == null ? -1 : ItemsOf(list).IndexOf(list.SelectedItem);
                        break;
                    case ProgressBar progress:
                        text.Append(' ').Append(Number(progress.Progress));
                        break;
                    case ImageButton imageButton:
                        text.Append(' ').Append(SourceText(imageButton.Source));
                        break;
                    case Image image:
                        text.Append(' ').Append(SourceText(image.Source));
                        break;
                    case BoxView box:
                        text.Append(ColorText(box.Color));
                        break;
                    case TrackMapControl map:
                        var native = AndroidPlatform.GetRenderer(map)?.View as NativeMap;
                        text.Append(native == null ? " (no native view)" : native.EditMode ? " edit" : " run");
                        items = native == null ? null : MapFeatures(native);
                        break;
                }
                if (!node.Enabled)
                    text.Append(" disabled");
                lines.Add(text.ToString());
                if (items != null)
                    lines.AddRange(items.Select((item, i) => indent + "  " +
                        (node.Element is TrackMapControl ? "" : (i == selected ? "[x] " : "[ ] ") + i + " ") + item));
            }
            return lines;
        }

        private static List<object> ItemsOf(ListView list)
        {
            return list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
        }

        /// <summary>
        /// A row's text: its item's own ToString, else the texts its template shows, else the item's
        /// first few string properties.
        /// </summary>
        private static IEnumerable<string> Rows(ListView list)
        {
            foreach (var item in ItemsOf(list))
            {
                if (item == null)
                {
                    yield return "";
                    continue;
                }
                if (item is string || item.GetType().GetMethod("ToString", Type.EmptyTypes)?.DeclaringType != typeof(object))
                {
                    yield return item.ToString();
                    continue;
                }
                var texts = new List<string>();
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var cell = template?.CreateContent() as Cell;
                if (cell != null)
                {
                    cell.BindingContext = item;
                    if (cell is TextCell textCell)
                        texts.Add(textCell.Text);
                    else if (cell is ViewCell viewCell && viewCell.View != null)
                        texts.AddRange(new Element[] { viewCell.View }.Concat(viewCell.View.Descendants()).OfType<Label>().Select(l => l.Text));
                }
                texts.RemoveAll(string.IsNullOrEmpty);
                if (texts.Count == 0)
                    texts.AddRange(item.GetType().GetProperties()
                        .Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
                        .Select(p => (string)p.GetValue(item)).Where(s => !string.IsNullOrEmpty(s)).Take(3));
                yield return string.Join(" | ", texts);
            }
        }

        /// <summary>The features on the native map: id, kind, position, text, state, selected, locked.</summary>
        private static IEnumerable<string> MapFeatures(NativeMap native)
        {
            return native.SchematicFeatures.Select(feature =>
            {
                string text;
                if (feature is NativeMap.StaticFeature staticFeature && staticFeature.StaticFeatureM != null)
                {
                    var m = staticFeature.StaticFeatureM;
                    text = "#" + m.FeatureId + " " + m.StaticFeatureType + " (" + Number(m.StartX) + "," + Number(m.StartY) + ")-(" +
                           Number(m.EndX) + "," + Number(m.EndY) + ")" + (string.IsNullOrEmpty(m.Text) ? "" : " " + Quote(m.Text));
                }
                else if (feature is NativeMap.ActiveFeature activeFeature && activeFeature.MappedLogicalDevice != null)
                {
                    var d = activeFeature.MappedLogicalDevice;
                    var state = d.States?.FirstOrDefault(s => s.LogicalDeviceTypeStateId == d.StateId)?.StateName;
                    text = "#" + d.FeatureId + " " + d.LogicalDeviceTypeName + " " + Quote(d.LogicalDeviceName) + " (" +
                           Number(d.PositionX) + "," + Number(d.PositionY) + ")" +
                           (d.RotationDegrees != 0 ? " rotated " + Number(d.RotationDegrees) : "") +
                           (state != null ? " state " + state : d.StateId != 0 ? " state " + d.StateId : "");
                }
                else
                    text = "? " + feature.GetType().Name;
                return text + (feature.IsSelected ? " selected" : "") + (feature.IsLocked ? " locked" : "");
            }).ToList();
        }

        private static string Number(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string ColorText(Color color)
        {
            return color == Color.Default ? "" : " color=" + color.ToHex();
        }

        private static string SourceText(ImageSource source)
        {
            return "image=" + (source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : "");
        }

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        private static string Unquote(string text)
        {
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        /// <summary>The first word of the line, or a "quoted name" with spaces; rest is what follows.</summary>
        private static string FirstWord(string line, out string rest)
        {
            int end;
            string word;
            if (line.StartsWith("\"") && (end = line.IndexOf('"', 1)) > 0)
                word = line.Substring(1, end - 1);
            else
            {
                end = line.IndexOf(' ');
                if (end < 0)
                    end = line.Length;
                word = line.Substring(0, end);
            }
            rest = end + 1 < line.Length ? line.Substring(end + 1).TrimStart() : "";
            return word;
        }

        /// <summary>A mistake in a command: printed as one line.</summary>
        private sealed class HostError : Exception
        {
            public HostError(string message) : base(message)
            {
            }
        }

        /// <summary>Console output that still reaches the real stdout and is kept for Run to return.</summary>
        private sealed class Capture : TextWriter
        {
            private readonly TextWriter _echo;
            private readonly StringBuilder _text = new StringBuilder();

            public Capture(TextWriter echo)
            {
                _echo = echo;
            }

            public override Encoding Encoding => _echo.Encoding;

            public override void Write(char value)
            {
                lock (_text)
                {
                    _text.Append(value);
                    _echo.Write(value);
                }
            }

            public override void Write(string value)
            {
                lock (_text)
                {
                    _text.Append(value);
                    _echo.Write(value);
                }
            }

            public override void Write(char[] buffer, int index, int count)
            {
                Write(new string(buffer, index, count));
            }

            public override void Flush()
            {
                _echo.Flush();
            }

            public string Take()
            {
                lock (_text)
                {
                    var text = _text.ToString();
                    _text.Clear();
                    return text;
                }
            }
        }
    }
}
