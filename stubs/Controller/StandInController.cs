// Stand-in for the WiFi controller device: one controller answering the app's HTTP protocol on
// port 80 of one loopback address (127.0.0.x), bound to that address only. It keeps its product
// settings and each channel's tunings and state in memory and answers with the last values written.
namespace Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class StandInController : IDisposable
    {
        /// <summary>
        /// Channel -> capability type id used when none are given: every seeded type on channels 1-10.
        /// </summary>
        private static readonly SortedDictionary<int, int> DefaultCapabilities = new SortedDictionary<int, int>
        {
            { 1, 10 }, { 2, 11 }, { 3, 20 }, { 4, 20 }, { 5, 20 }, { 6, 22 }, { 7, 30 }, { 8, 31 }, { 9, 40 }, { 10, 21 }
        };

        private readonly object _lock = new object();
        private readonly SortedDictionary<int, int> _capabilities;
        // Channel -> its tunings and state attributes, in one object as the settings reads return them.
        private readonly Dictionary<int, JObject> _channels = new Dictionary<int, JObject>();
        private readonly string _defaultName;
        private HttpListener _listener;

        public StandInController(string address, IDictionary<int, int> capabilities = null)
        {
            var ip = IPAddress.Parse(address);
            if (!IPAddress.IsLoopback(ip) || ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                throw new ArgumentException("A stand-in controller serves on a 127.0.0.x address only: " + address);

            var octets = ip.GetAddressBytes();
            Address = ip.ToString();
            _defaultName = "Stand-in " + Address;
            Product = "WF-StandIn";
            MacAddress = "02:00:" + string.Join(":", octets.Select(b => b.ToString("X2")));
            ApSSID = "WF-AP-" + octets[2].ToString("X2") + octets[3].ToString("X2");
            Name = _defaultName;
            SerialNumber = 10000000 + octets[2] * 256 + octets[3];
            HomeSSID = string.Empty;
            HomePassword = string.Empty;
            FirmwareVersion = "1.0.0";

            _capabilities = new SortedDictionary<int, int>(capabilities ?? DefaultCapabilities);
            foreach (var capability in _capabilities)
            {
                var values = new JObject();
                if (CapabilityType.All.TryGetValue(capability.Value, out var type))
                    foreach (var value in type.Tunings.Concat(type.States))
                        values[value.Key] = value.Value.DeepClone();
                _channels[capability.Key] = values;
            }
        }

        public string Address { get; }
        public string Product { get; set; }
        public string MacAddress { get; set; }
        /// <summary>The SSID of the controller's own access point.</summary>
        public string ApSSID { get; set; }
        /// <summary>Channel -> capability type id.</summary>
        public IReadOnlyDictionary<int, int> Capabilities => _capabilities;

        // Product settings (channel 0).
        public string Name { get; set; }
        public int SerialNumber { get; set; }
        public string HomeSSID { get; set; }
        public string HomePassword { get; set; }
        public int RestartCount { get; set; }
        public string FirmwareVersion { get; set; }

        /// <summary>Where each request applied is printed, one line each; null prints nothing.</summary>
        public TextWriter Log { get; set; }
        /// <summary>Also print the GET requests (the app's heartbeat reads state about once a second).</summary>
        public bool LogReads { get; set; }

        /// <summary>
        /// Starts serving on Address:80.
        /// </summary>
        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + Address + ":80/");
            _listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// A channel's tuning or state value, null when the channel or name is unknown.
        /// </summary>
        public JToken GetValue(int channel, string name)
        {
            lock (_lock)
                return _channels.TryGetValue(channel, out var values) ? values[name]?.DeepClone() : null;
        }

        /// <summary>
        /// Sets a channel's tuning or state value, as the layout or a command would; false when the
        /// channel does not carry that name.
        /// </summary>
        public bool SetValue(int channel, string name, JToken value)
        {
            lock (_lock)
            {
                if (!_channels.TryGetValue(channel, out var values) || values.Property(name) == null)
                    return false;
                values[name] = value.DeepClone();
                return true;
            }
        }

        /// <summary>
        /// Restores the factory name and every channel's factory tunings; states and the home network stay.
        /// </summary>
        public void FactoryReset()
        {
            lock (_lock)
            {
                Name = _defaultName;
                foreach (var capability in _capabilities)
                    if (CapabilityType.All.TryGetValue(capability.Value, out var type))
                        foreach (var tuning in type.Tunings)
                            _channels[capability.Key][tuning.Key] = tuning.Value.DeepClone();
            }
        }

        /// <summary>
        /// Answers one request: target is the path with its query. Returns the HTTP status; reply is
        /// the JSON body, or null for none.
        /// </summary>
        public int Handle(string method, string target, string body, out string reply)
        {
            reply = null;
            var queryStart = target.IndexOf('?');
            var path = (queryStart < 0 ? target : target.Substring(0, queryStart)).TrimStart('/');
            var query = queryStart < 0 ? string.Empty : target.Substring(queryStart + 1);
            int status;

            lock (_lock)
            {
                if (method == "GET")
                    status = Read(path, query, out reply);
                else if (method == "POST" && path == "config")
                    status = Write(QueryValue(query, "command"), body);
                else
                    status = 404;
            }

            if (method != "GET" || LogReads || status != 200)
                Log?.WriteLine(Address + " " + method + " " + target
                    + (string.IsNullOrEmpty(body) ? string.Empty : " " + body.Trim())
                    + (status == 200 ? string.Empty : " -> " + status));
            return status;
        }

        private int Read(string path, string query, out string reply)
        {
            reply = null;
            if (path == "discover" && query.Split('&').Contains("capability"))
            {
                var capabilities = _capabilities.Select(c => new { Channel = c.Key, capability = c.Value });
                reply = JsonConvert.SerializeObject(new
                {
                    Capability = JsonConvert.SerializeObject(capabilities),
                    Product,
                    DisplayName = Name,
                    MacAddress,
                    SSid = ApSSID
                });
                return 200;
            }

            if (!int.TryParse(QueryValue(query, "channel"), out var channel))
                return 400;

            var settings = new JObject();
            if (path == "settings" && channel == 0)
            {
                settings["name"] = Name;
                settings["serialNumber"] = SerialNumber;
                settings["sSID"] = HomeSSID;
                settings["password"] = HomePassword;
                settings["restartCount"] = RestartCount;
                settings["firmwareVersion"] = FirmwareVersion;
            }
            if (_channels.TryGetValue(channel, out var values) && TypeOf(channel)?.SettingsCommand == path)
                settings.Merge(values);
            else if (channel != 0 || path != "settings")
                return 404;

            reply = new JObject { ["settings"] = settings }.ToString(Formatting.None);
            return 200;
        }

        private int Write(string command, string body)
        {
            JObject json;
            try
            {
                json = JObject.Parse(body);
            }
            catch (JsonException)
            {
                return 400;
            }

            if (command == "wifi")
            {
                if (!(json.SelectToken("wifi.jData.network") is JObject network))
                    return 400;
                if ((int?)network["clear"] == 1)
                {
                    HomeSSID = string.Empty;
                    HomePassword = string.Empty;
                }
                else
                {
                    HomeSSID = (string)network["sSID"] ?? string.Empty;
                    HomePassword = (string)network["password"] ?? string.Empty;
                }
                return 200;
            }

            // The app wraps its commands in "command"; a flat {"channel":N,...} is taken as well.
            var data = json["command"] as JObject ?? json;
            var channel = (int?)data["channel"];
            if (channel == null)
                return 400;

            var found = false;
            if (channel == 0 && command == "settings")
            {
                found = true;
                foreach (var property in data.Properties())
                    switch (property.Name)
                    {
                        case "name":
                            Name = (string)property.Value;
                            break;
                        case "serialNumber":
                            SerialNumber = (int)property.Value;
                            break;
                        case "restartCount":
                            RestartCount = (int)property.Value;
                            break;
                        case "settings":
                            if ((int)property.Value == 0)
                                FactoryReset();
                            break;
                    }
            }

            var type = TypeOf(channel.Value);
            if (type != null && (command == type.Command || command == type.SettingsCommand))
            {
                found = true;
                var values = _channels[channel.Value];
                // "save" persists to flash; this stand-in keeps everything in memory anyway.
                foreach (var property in data.Properties())
                    if (values.Property(property.Name) != null)
                        values[property.Name] = property.Value.DeepClone();
            }

            return found ? 200 : 404;
        }

        private CapabilityType TypeOf(int channel)
        {
            return _capabilities.TryGetValue(channel, out var id) && CapabilityType.All.TryGetValue(id, out var type) ? type : null;
        }

        private static string QueryValue(string query, string name)
        {
            return query.Split('&')
                .Where(p => p.StartsWith(name + "="))
                .Select(p => Uri.UnescapeDataString(p.Substring(name.Length + 1)))
                .FirstOrDefault();
        }

        private async Task Listen()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Stop closed the listener.
                    break;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                var status = Handle(context.Request.HttpMethod, context.Request.RawUrl, body, out var reply);
                var bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                context.Response.StatusCode = status;
                if (reply != null)
                    context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Log?.WriteLine(Address + " " + ex.Message);
                context.Response.Abort();
            }
        }
    }
}
