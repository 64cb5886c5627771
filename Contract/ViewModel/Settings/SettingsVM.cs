/*
 * Holds the state behind the network and option settings. It loads controller network records and
 * named settings from the repository, keeps three selected networks (edited, operating and home)
 * as view-model copies chosen by index into ControllerNets, and writes edits and settings back.
 * Each index setter rebuilds its copy from the array, and SelectedIndex first copies the current
 * edits into the record at the old index. ScanNets adds wired adapters and Wi-Fi SSIDs to the
 * repository, after which LateUpdateView fills any empty selection, saves and reloads. Settings
 * round-trip by the names that CollectSettings writes and UpdateView switches on.
 */
using Contract.Enum;
using Contract.Interface;
using Contract.Model.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Contract.ViewModel.Settings
{
    public class SettingsVM : Model.BaseVM
    {
        /// <summary>
        /// Network being edited. Its StartIP, EndIP, subnet and password edits reach ControllerNets
        /// only through the SelectedIndex setter and SaveSettings.
        /// </summary>
        private ControllerNetVM _selectedNet;
        public ControllerNetVM SelectedNet
        {
            get { return _selectedNet; }
            set 
            { 
                _selectedNet = value;
                NotifyPropertyChanged("SelectedNet");
            }
        }
        /// <summary>
        /// Copy built from the record at SelectedOperatingNetIndex. Only its SSID is saved, under
        /// the OperatingNetwork setting.
        /// </summary>
        private ControllerNetVM _selectedOperatingNet;

        public ControllerNetVM SelectedOperatingNet
        {
            get { return _selectedOperatingNet; }
            set 
            { 
                _selectedOperatingNet = value;
                NotifyPropertyChanged("SelectedOperatingNet");
            }
        }
        /// <summary>
        /// Copy built from the record at SelectedHomeNetIndex. Only its SSID is saved, under the
        /// HomeNetwork setting.
        /// </summary>
        private ControllerNetVM _selectedHomeNet;

        public ControllerNetVM SelectedHomeNet
        {
            get { return _selectedHomeNet; }
            set 
            { 
                _selectedHomeNet = value;
                NotifyPropertyChanged("SelectedHomeNet");
            }
        }


        /// <summary>
        /// The index setters read this through a cast to ControllerNetM[], so it must hold an array
        /// (as UpdateView and LateUpdateView make it), and it must be set before any index is.
        /// </summary>
        public IEnumerable<ControllerNetM> ControllerNets { get; set; }
        /// <summary>
        /// Index into ControllerNets of the record that SelectedNet was copied from; -1 stands for
        /// no selection.
        /// </summary>
        private int _selectedNetIndex;
        public int SelectedIndex
        {
            get
            {
                return _selectedNetIndex;
            }
            // Before switching, the setter copies the edited fields (not SSID, name or type) from
            // SelectedNet into the record at the old index, so edits survive moving to another
            // network.
            set
            {
                ControllerNetM[] controllerNetMs = ControllerNets as ControllerNetM[];
                if (SelectedNet != null)
                {
                    // The range check keeps ElementAt from running with an index left over from a
                    // larger or empty list; in that case the write-back is skipped.
                    var selectedNet = (_selectedNetIndex >= 0 && _selectedNetIndex < controllerNetMs.Length) ? controllerNetMs?.ElementAt(_selectedNetIndex) : null;
                    if (selectedNet != null)
                    {
                        selectedNet.StartIP = SelectedNet.StartIP;
                        selectedNet.EndIP = SelectedNet.EndIP;
                        selectedNet.Subnet1 = SelectedNet.Subnet1;
                        selectedNet.Subnet2 = SelectedNet.Subnet2;
                        selectedNet.Subnet3 = SelectedNet.Subnet3;
                        selectedNet.Password = SelectedNet.Password;
                    }
                }
                // The value is stored even when it is out of range. At or past Length, SelectedNet
                // is left as it was and no notification is raised. A negative value sets
                // SelectedNet to null. For example, with 3 networks, the value 5 keeps the old
                // copy, and -1 clears it.
                _selectedNetIndex = value;
                if (_selectedNetIndex < controllerNetMs.Length)
                {
                    var r = (_selectedNetIndex >= 0) ? controllerNetMs?.ElementAt(_selectedNetIndex) : null;
                    // Builds a fresh copy each time, so edits in the previous SelectedNet survive
                    // only through the write-back above.
                    this.SelectedNet = (r != null) ? new ControllerNetVM(r) : null;
                    NotifyPropertyChanged("SelectedIndex");
                }
            }
        }

        private int _selectedOperatingNetIndex;
        public int SelectedOperatingNetIndex
        {
            get
            {
                return _selectedOperatingNetIndex;
            }
            // Same bounds rules as SelectedIndex, but with no write-back: edits held in
            // SelectedOperatingNet are dropped when the index changes.
            set
            {
                ControllerNetM[] controllerNetMs = ControllerNets as ControllerNetM[];
                _selectedOperatingNetIndex = value;
                if (_selectedOperatingNetIndex < controllerNetMs.Length)
                {
                    var r = (_selectedOperatingNetIndex >= 0) ? controllerNetMs?.ElementAt(_selectedOperatingNetIndex) : null;
                    this.SelectedOperatingNet = (r != null) ? new ControllerNetVM(r) : null;
                    NotifyPropertyChanged("SelectedOperatingNetIndex");
                }
            }
        }
        private int _selectedHomeNetIndex;
        public int SelectedHomeNetIndex
        {
            get
            {
                return _selectedHomeNetIndex;
            }
            // Same behaviour as SelectedOperatingNetIndex, applied to SelectedHomeNet.
            set
            {
                ControllerNetM[] controllerNetMs = ControllerNets as ControllerNetM[];
                _selectedHomeNetIndex = value;
                if (_selectedHomeNetIndex < controllerNetMs.Length)
                {
                    var r = (_selectedHomeNetIndex >= 0) ? controllerNetMs?.ElementAt(_selectedHomeNetIndex) : null;
                    this.SelectedHomeNet = (r != null) ? new ControllerNetVM(r) : null;
                    NotifyPropertyChanged("SelectedHomeNetIndex");
                }
            }
        }

        /// <summary>
        /// Starts at 1000 and changes only when UpdateView reads a stored WiFiTimeout that parses
        /// as an int.
        /// </summary>
        private int _wiFiTimeout = 1000;
        public int WiFiTimeout
        {
            get { return _wiFiTimeout; }
            set 
            { 
                _wiFiTimeout = value;
                NotifyPropertyChanged("WiFiTimeout");
            }
        }

        /// <summary>
        /// Integer mirror of PowerOnWhenDisconnect (1 for true, 0 for false), set together with it
        /// in UpdateView. Only PowerOnWhenDisconnect is saved, so a change made to this alone is
        /// not stored.
        /// </summary>
        private int _powerOnDisconnect = 0;
        public int PowerOnDisconnect
        {
            get { return _powerOnDisconnect; }
            set 
            { 
                _powerOnDisconnect = value;
                NotifyPropertyChanged("PowerOnDisconnect");
            }
        }

        /// <summary>
        /// This is the value CollectSettings saves for PowerOnDisconnect; it raises no change
        /// notification.
        /// </summary>
        public bool PowerOnWhenDisconnect
        {
            get;
            set;
        }

        /// <summary>
        /// Used as a flag: CollectSettings saves "true" only for 1, so any other value is saved as
        /// "false".
        /// </summary>
        private int _allowUnimplementedMapConnect = 0;
        public int AllowUnimplementedMapConnect
        {
            get { return _allowUnimplementedMapConnect; }
            set
            {
                _allowUnimplementedMapConnect = value;
                NotifyPropertyChanged("AllowUnimplementedMapConnect");
            }
        }

        /// <summary>
        /// Same 1 or 0 flag convention as AllowUnimplementedMapConnect.
        /// </summary>
        private int _allowDisconnectedPowerChange = 0;
        public int AllowDisconnectedPowerChange
        {
            get { return _allowDisconnectedPowerChange; }
            set
            {
                _allowDisconnectedPowerChange = value;
                NotifyPropertyChanged("AllowDisconnectedPowerChange");
            }
        }

        public SettingsVM()
        { }

        public SettingsVM(IWifiControllerService wifiControllerService, ITowerRepository repository)
            : base(wifiControllerService, repository)
        {
        }

        public SettingsVM(IWifiControllerService wifiControllerService, ITowerRepository repository, PageModel pageModel)
            : base(wifiControllerService, repository, pageModel)
        {
        }

        /// <summary>
        /// Settings are applied in the order the repository returns them, so a later entry with the
        /// same name wins. Names that are missing leave their properties as they were.
        /// </summary>
        public void UpdateView()
        {
            // The networks are reloaded, so the edits held for the old list are not written back
            // into the new one, where another network may now have their index.
            _selectedNet = null;
            // Collect the Controller
            ControllerNets = Repository.GetControllerNets().ToArray();
            NotifyPropertyChanged("ControllerNets");
            //Update selected index to visible setting
            SelectedIndex = (ControllerNets.Any()) ? 0 : -1;
            var settings = Repository.GetSettings();
            foreach (var setting in settings)
            {
                switch (setting.DisplayName)
                {
                    case "HomeNetwork":
                        // Matches by SSID and the first match wins. With no match the index falls
                        // back to 0; with an empty list, 0 is not below Length, so the previous
                        // copy is left in place.
                        var resultHome = ControllerNets.Select((nt, i) => new { Net = nt, Index=i }).FirstOrDefault(n => n.Net.SSID == setting.Value);
                        SelectedHomeNetIndex = (resultHome != null) ? resultHome.Index : 0;
                        break;
                    case "OperatingNetwork":
                        var resultOp = ControllerNets.Select((nt, i) => new { Net = nt, Index = i }).FirstOrDefault(n => n.Net.SSID == setting.Value);
                        SelectedOperatingNetIndex = (resultOp != null)?resultOp.Index:0;
                        break;
                    case "SelectedNetwork":
                        var resultSel = ControllerNets.Select((nt, i) => new { Net = nt, Index = i }).FirstOrDefault(n => n.Net.SSID == setting.Value);
                        // By now SelectedNet is the fresh copy of element 0, so the setter's
                        // write-back only stores element 0's own values again.
                        SelectedIndex = (resultSel != null)?resultSel.Index:0; //SelectedNetwork overrides 
                        break;
                    case "WiFiTimeout":
                        int wifiTimeout;
                        // A value that does not parse leaves the current timeout.
                        if (int.TryParse(setting.Value, out wifiTimeout))
                            WiFiTimeout = wifiTimeout;
                        break;
                    case "PowerOnDisconnect":
                        bool powerOnDisconnect;
                        // bool.TryParse accepts "true" and "false" in any letter case, which
                        // covers the lowercase text that CollectSettings writes.
                        if (bool.TryParse(setting.Value, out powerOnDisconnect))
                        {
                            PowerOnWhenDisconnect = powerOnDisconnect;
                            PowerOnDisconnect = (powerOnDisconnect)?1:0;
                        }
                        break;
                    case "AllowUnimplementedMapConnect":
                        bool allowUnimplMapConnect;
                        if (bool.TryParse(setting.Value, out allowUnimplMapConnect))
                        {
                            AllowUnimplementedMapConnect = (allowUnimplMapConnect) ? 1 : 0;
                        }
                        break;
                    case "AllowDisconnectedPowerChange":
                        bool disconnectPower;
                        if (bool.TryParse(setting.Value, out disconnectPower))
                        {
                            AllowDisconnectedPowerChange = (disconnectPower) ? 1 : 0;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the wired scan, then the Wi-Fi scan, each through a DependencyService lookup, and
        /// skips a service that is not registered. A wired failure returns false with the exception
        /// message and skips the Wi-Fi scan. A Wi-Fi failure returns false with a localized
        /// resource string. A true result means no exception was thrown, not that any network was
        /// found.
        /// </summary>
        public bool ScanNets(out string message)
        {
            message = string.Empty;

            //Attempt WiredLAN scan
            try
            {
                //Attempt wired scan
                var wiredLanService = DependencyService.Get<IWiredLanService>();
                if (wiredLanService != null)
                {
                    DoWiredLanNetScan(wiredLanService);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }


            //Attempt wifi scan
            try
            {
                var wifiService = DependencyService.Get<IWiFiService>();
                if (wifiService != null)
                {
                    // Only the first adapter id is scanned. With none, adapter is null,
                    // DoWifiNetScan does nothing, and LateUpdateView never runs, so the list is
                    // not reloaded here.
                    var adapter = wifiService.GetAdapterIds().FirstOrDefault();
                    DoWifiNetScan(wifiService, adapter, LateUpdateView);
                }
                //no wifi to scan only use the wired adapters that are found        
            }
            catch (Exception)
            {
                message = Resources.GetString("PT_SETTINGS_NETSCAN_WIFIERROR");
                return false;
            }
            //end scan attempt
            return true;
        }

        private void DoWiredLanNetScan(IWiredLanService wiredLanService, Action complete = null)
        {
            IEnumerable<string> wiredAdapters = wiredLanService.GetAdapters();
            ControllerNetM[] wiredNetResults = wiredAdapters.Select(cn =>
            {
                return new ControllerNetM()
                {
                    DisplayName = cn,
                    SSID = cn,
                    Subnet1 = 0,
                    Subnet2 = 168,
                    Subnet3 = 192,
                    StartIP = 1,
                    EndIP = 255,
                    NetType = NetworkType.WiredLAN
                };
            }).ToArray();


            // ControllerNets is not reloaded here; only LateUpdateView, reached through the Wi-Fi
            // scan, reloads it.
            Repository.InsertNewLocoControllerNets(wiredNetResults);
        }

        private void DoWifiNetScan(IWiFiService wifiService, string adapter, Action complete = null)
        {
            if (adapter != null)
            {
                var apNetResults = wifiService.GetNetworkSSIds(adapter);
                ControllerNetM[] controllerNetResults = apNetResults.Select(cn =>
                {
                    var isCNetwork = cn.StartsWith("ESP");
                    return new ControllerNetM()
                    {
                        DisplayName = cn,
                        SSID = cn,
                        Subnet1 = (isCNetwork) ? 4 : 0,
                        Subnet2 = 168,
                        Subnet3 = 192,
                        StartIP = 1,
                        EndIP = (isCNetwork) ? 1 : 255,
                        NetType = (isCNetwork) ? NetworkType.ControllerAP : NetworkType.InfrastructureAP
                    };
                }).ToArray();
                Repository.InsertNewLocoControllerNets(controllerNetResults);
                if (complete != null)
                    complete();
            }
        }

        /// <summary>
        /// CollectSettings is an iterator, so no property is read until the repository enumerates
        /// the sequence. The edits are then copied into the source record, all networks and
        /// settings are written, and UpdateView reloads both.
        /// </summary>
        public void SaveSettings()
        {
            var settings = CollectSettings();
            //Save selected
            if (SelectedNet != null)
            {
                // Requires _selectedNetIndex to be a valid index whenever SelectedNet is set,
                // because netResult is used without a null check.
                var netResult = (_selectedNetIndex >= 0) ? ControllerNets?.ElementAt(_selectedNetIndex) : null;
                netResult.StartIP = SelectedNet.StartIP;
                netResult.EndIP = SelectedNet.EndIP;
                netResult.Subnet1 = SelectedNet.Subnet1;
                netResult.Subnet2 = SelectedNet.Subnet2;
                netResult.Subnet3 = SelectedNet.Subnet3;
                netResult.Password = SelectedNet.Password;
            }
            // Every network record is written, not just the edited one.
            Repository.UpdateControllerNets(ControllerNets);
            Repository.UpdateSettings(settings);
            // The reload clears _selectedNet, so the edited copy is rebuilt from the record that
            // was just saved.
            UpdateView();
        }

        /// <summary>
        /// Yields one SettingM for each name that UpdateView handles. Flags are written as
        /// lowercase true or false, and network settings store the SSID, or null when that network
        /// is not selected.
        /// </summary>
        IEnumerable<SettingM> CollectSettings()
        {
            yield return new SettingM()
            {
                DisplayName = "WiFiTimeout",
                Value = WiFiTimeout.ToString()
            };
            yield return new SettingM()
            {
                DisplayName = "OperatingNetwork",
                Value = SelectedOperatingNet?.SSID
            };
            yield return new SettingM()
            {
                DisplayName = "HomeNetwork",
                Value = SelectedHomeNet?.SSID
            };
            yield return new SettingM()
            {
                DisplayName = "SelectedNetwork",
                Value = SelectedNet?.SSID
            };
            yield return new SettingM()
            {
                DisplayName = "PowerOnDisconnect",
                Value = PowerOnWhenDisconnect?"true":"false"
            };
            yield return new SettingM()
            {
                DisplayName = "AllowUnimplementedMapConnect",
                Value = (AllowUnimplementedMapConnect == 1)?"true":"false"
            };
            yield return new SettingM()
            {
                DisplayName = "AllowDisconnectedPowerChange",
                Value = (AllowDisconnectedPowerChange == 1)?"true":"false"
            };
        }

        /// <summary>
        /// Requires SelectedNet to be set. The delete runs on the calling thread, and the reload is
        /// queued to the main thread so that bound views update there.
        /// </summary>
        public void DeleteSelectedNet()
        {
            Repository.DeleteControllerNet(SelectedNet.ControllerNetId);
            Device.BeginInvokeOnMainThread(() => {
                UpdateView();
            });
        }


        /// <summary>
        /// Reloads the list, then on the main thread picks a default network: the first
        /// InfrastructureAP, else the first WiredLAN, else the first of any type. It fills only
        /// those of the three selections that are still null, then saves and reloads.
        /// </summary>
        private void LateUpdateView()
        {
            // Replaced before the queued work runs and without resetting the three indices, which
            // then count into the new array.
            this.ControllerNets = Repository.GetControllerNets().ToArray(); //update collection
            Device.BeginInvokeOnMainThread(() =>
            { 
                ControllerNetM pick = ControllerNets.FirstOrDefault(n => n.NetType == NetworkType.InfrastructureAP);
                if (pick == null)
                {
                    pick = ControllerNets.FirstOrDefault(n => n.NetType == NetworkType.WiredLAN) ?? ControllerNets.FirstOrDefault();
                }
                // Finds pick's position by ControllerNetId. For example, with ids [7 wired, 3 ESP,
                // 9 infrastructure], pick is id 9 and pickIndex is 2. The loop reads pick before
                // the null check below, so the list must not be empty here.
                int pickIndex = -1;
                ControllerNetM[] controllerNetMs = ControllerNets as ControllerNetM[];
                for (int index = 0; index < controllerNetMs.Length; index++)
                {
                    if (controllerNetMs[index].ControllerNetId == pick.ControllerNetId)
                    {
                        pickIndex = index;
                        break;
                    }
                }
                if (pick != null)
                {
                    // A selection that is already set keeps its current network; only empty ones
                    // receive the default.
                    if (this.SelectedNet == null)
                    {
                        this.SelectedNet = new ControllerNetVM(pick);
                        SelectedIndex = pickIndex;
                    }
                    if (this.SelectedHomeNet == null)
                    {
                        this.SelectedHomeNet = new ControllerNetVM(pick);
                        SelectedHomeNetIndex = pickIndex;
                    }
                    if (this.SelectedOperatingNet == null)
                    {
                        this.SelectedOperatingNet = new ControllerNetVM(pick);
                        SelectedOperatingNetIndex = pickIndex;
                    }
                }
                // Persists the chosen defaults by SSID, so the UpdateView that follows finds them
                // again.
                SaveSettings();
                UpdateView();
            });
        }
    }
}
