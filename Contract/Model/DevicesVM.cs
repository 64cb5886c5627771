/*
 * Keeps the state behind the controllers and devices pages: the Wi-Fi controllers that the
 * repository holds for the selected operating net, the selected controller and capability with
 * live settings read from the hardware, and the logical devices filtered by the selected category.
 * UpdateView is the central refresh. It rebuilds the controller view models, sends a settings
 * request to each controller, and reloads the device and device-type lists; most actions that
 * change the repository or a controller call it afterwards. Controller-service replies arrive on
 * callbacks and are posted to the main thread before fields change or change notifications fire.
 * Commands that change a controller's settings are followed by SaveToFlash on the same settings
 * command, and the helpers near the end turn bool-and-message results into exception, complete and
 * fail callbacks.
 */
using Contract.Interface;
using Contract.Json;
using Contract.Enum;
using Contract.ViewModel;
using Contract.ViewModel.Maps;
using Contract.ViewModel.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Contract.Model
{
	/// <summary>
	/// WifiControllerService, Repository and Resources come from BaseVM; the two constructors that
	/// take a service and a repository pass them on to it.
	/// </summary>
	public class DevicesVM : BaseVM
	{
		/// <summary>
		/// Supplies the selected operating net (its controller net id and its scan range) and the
		/// selected home net, whose SSID and password prefill each controller's new Wi-Fi details.
		/// </summary>
		private SettingsVM _settingsVM;

		private ControllerVM _selectedController = null;
		/// <summary>
		/// Keeps the selected controller's id across UpdateView, which builds new ControllerVM
		/// objects on each call, so the same controller can be picked again by id.
		/// </summary>
		private int? selectedControllerId = null;
		/// <summary>
		/// Stays null until SetSelectedLogicalDeviceCategory is called with a non-negative index;
		/// until then UpdateView uses category 0.
		/// </summary>
		private int? _logicalDeviceCategoryIndex;
		private CapabilityVM _selectedCapability = null;
		/// <summary>
		/// Holds the devices of every category from the last UpdateView; LogicalDevices is the
		/// subset for the selected category.
		/// </summary>
		private IEnumerable<LogicalDeviceVM> _logicalDevices;
        private IEnumerable<LogicalDeviceTypeM> _logicalDeviceTypes;
        private string _message;
        /// <summary>
        /// This one flag backs both the controller-tunings and the capability-tunings availability
        /// properties. It is written by the controller settings reply, the capability tunings
        /// reply, their failure callbacks and UpdateDisplay, so whichever of these runs last
        /// decides what both pairs report.
        /// </summary>
        private bool _selectedControllerResponded;
        /// <summary>
        /// Passed to the repository when a device's detail is loaded; see ShowAll.
        /// </summary>
        private bool _showAll;

        public DevicesVM(SettingsVM settingsVM)
		{
			_settingsVM = settingsVM;
			// All three constructors take the same category list reference from DeviceTypesVM
			// rather than building their own.
			LogicalDeviceCategories = DeviceTypesVM.LogicalDeviceCategories;
		}

		public DevicesVM(IWifiControllerService wifiControllerService, ITowerRepository repository, SettingsVM settingsVM) 
            : base(wifiControllerService, repository)
		{
			_settingsVM = settingsVM;
			LogicalDeviceCategories = DeviceTypesVM.LogicalDeviceCategories;
		}

		public DevicesVM(IWifiControllerService wifiControllerService, ITowerRepository repository, PageModel pageModel, SettingsVM settingsVM) 
            : base(wifiControllerService, repository, pageModel)
		{
			_settingsVM = settingsVM;
			LogicalDeviceCategories = DeviceTypesVM.LogicalDeviceCategories;
		}

        /// <summary>
        /// ApplyAllControllerTunings sets this to validation text and clears it when everything
        /// applies; the notification fires on the thread that sets it.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public IEnumerable<ControllerVM> Controllers { get; private set; } = null;

		/// <summary>
		/// Selecting a controller starts an asynchronous read of its channel 0 settings and then
		/// selects its first capability, whose setter starts a second request for that capability's
		/// tunings. The tunings flag is reset first, so the UI shows tunings as unavailable until a
		/// reply arrives.
		/// </summary>
		public ControllerVM SelectedController
		{
			get { return _selectedController; }
			set
			{
				_selectedController = value;
				selectedControllerId = _selectedController?.ControllerId;
                _selectedControllerResponded = false;
				if (_selectedController != null)
				{
					// A reply that arrives after another controller was selected is dropped.
					var controller = _selectedController;
					// The reply is read through dynamic member access (settings.name,
					// settings.serialNumber and so on), so a missing field fails only when the
					// callback runs.
					WifiControllerService.GetProductSettings(SelectedController.IPAddress, "/settings?channel=0", 
					    data =>
					    {
							var jProductSettings = data;
							Device.BeginInvokeOnMainThread(
								() =>
								{
									// The comparison is by reference against the controller
									// captured before the request, so a reply for a controller
									// that is no longer selected changes nothing.
									if (controller != _selectedController)
										return;
									_selectedControllerResponded = true;
									SelectedController.Name = jProductSettings.settings.name;
									SelectedController.SerialNumber = jProductSettings.settings.serialNumber.ToString();
									SelectedController.HomeNetSSID = jProductSettings.settings.sSID.ToString();
									SelectedController.HomeNetPassword = jProductSettings.settings.password.ToString();
									SelectedController.RestartCount = jProductSettings.settings.restartCount.ToString();
									SelectedController.FirmwareVersion = jProductSettings.settings.firmwareVersion.ToString();
									SelectedController.IsOnline = true;
									// The proposed new Wi-Fi details start out as the selected
									// home net's, so SelectedHomeNet must be set by the time a
									// reply arrives.
									SelectedController.NewSSID = _settingsVM.SelectedHomeNet.SSID;
									SelectedController.NewPassword = _settingsVM.SelectedHomeNet.Password;
									NotifyPropertyChanged("SelectedController");
									NotifyPropertyChanged("ControllerSelected");
									NotifyPropertyChanged("NoControllerSelected");
									NotifyPropertyChanged("ControllerTuningsAvailable");
									NotifyPropertyChanged("ControllerTuningsNotAvailable");
								}
								);
						},
						data => {
							// A failed request marks tunings unavailable, provided the controller
							// that failed is still the selected one.
							Device.BeginInvokeOnMainThread(
								() => {
									if (controller != _selectedController)
										return;
									_selectedControllerResponded = false;
									NotifyPropertyChanged("ControllerTuningsAvailable");
									NotifyPropertyChanged("ControllerTuningsNotAvailable");
								}
							);
						}
					);
				}

				// These notifications are posted whether or not a controller was selected, so
				// clearing the selection also updates the bound views.
				Device.BeginInvokeOnMainThread(() =>
				{
					NotifyPropertyChanged("SelectedController");
					NotifyPropertyChanged("ControllerSelected");
					NotifyPropertyChanged("NoControllerSelected");
				}
				);

				// With no controller, or a controller without capabilities, this sets
				// SelectedCapability to null and no tunings request is sent.
				SelectedCapability = SelectedController?.Capabilities?.FirstOrDefault();
			}
		}

        /// <summary>
        /// These report the same shared flag as CapabilityTuningsAvailable and
        /// CapabilityTuningsNotAvailable.
        /// </summary>
        public bool ControllerTuningsAvailable { get { return _selectedControllerResponded; } }
        public bool ControllerTuningsNotAvailable { get { return !_selectedControllerResponded; } }

        public bool ControllerSelected { get { return SelectedController != null; } }
        public bool NoControllerSelected { get { return SelectedController == null; } }

        /// <summary>
        /// After UpdateView, Controllers is an array; before the first UpdateView it is null and
        /// the count is 0.
        /// </summary>
        public int ControllersCount { get { return Controllers?.Count() ?? 0; } }
		public bool ControllersPresent { get { return Controllers?.Any() ?? false; } }

		public bool DevicesPresent { get { return _logicalDevices?.Any() ?? false; } }
		/// <summary>
		/// DevicesPresent looks at all categories, while DevicesPresentOfCategory looks only at the
		/// filtered LogicalDevices.
		/// </summary>
		public bool DevicesPresentOfCategory { get { return LogicalDevices?.Any() ?? false; } }

        public bool DeviceSelected
        {
            get { return SelectedLogicalDevice != null; }
        }

        /// <summary>
        /// Setting a capability requests its current tuning values from the selected controller and
        /// copies each returned value onto the matching tuning's CurrentValue. SelectedController
        /// must be set whenever a non-null capability is assigned, because its IPAddress is read
        /// here.
        /// </summary>
        public CapabilityVM SelectedCapability
        {
            get { return _selectedCapability; }
            set
            {
                _selectedCapability = value;

                // The request path is built from these two values: a SettingsCommand of "abc" on
                // channel 2 gives "/abc?channel=2".
                var channel = _selectedCapability?.ControllerChannel;
                var settings = _selectedCapability?.SettingsCommand;
                // A reply that arrives after another capability was selected is dropped.
                var capability = _selectedCapability;
                if (_selectedCapability != null)
                {
                    WifiControllerService.GetCapabilityTunings(
                   SelectedController.IPAddress, 
                   "/" + settings + "?channel=" + channel,
                   data => {
                       Device.BeginInvokeOnMainThread(
                               () =>
                               {
                                   if (capability != _selectedCapability)
                                       return;
                                   var capabilityTunings = _selectedCapability.Tunings;
                                   // The reply is expected to be an object whose first property
                                   // holds the settings object. For {"abc":{"x":1,"y":2}}, First()
                                   // on the children gives the "abc" property, First() on that
                                   // gives its value, and the loop visits x and y.
                                   foreach (var settingToken in (data as JObject).Children().First().First())
                                   {
                                       var settingProperty = settingToken as JProperty;
                                       var settingName = settingProperty.Name;
                                       var settingVal = settingProperty.Value;
                                       // Settings are matched to tunings by Command name; returned
                                       // settings without a matching tuning are ignored, and
                                       // tunings the reply leaves out keep their old CurrentValue.
                                       var capabilityTuningVM = capabilityTunings.FirstOrDefault( tu => tu.Command == settingName);
                                       if (capabilityTuningVM != null)
                                           capabilityTuningVM.CurrentValue = settingVal.ToString();
                                   }
                                   // Sets the same flag that the controller settings reply uses,
                                   // so the controller tunings become available as well.
                                   _selectedControllerResponded = true;
                                   NotifyPropertyChanged("SelectedCapability");
                                   NotifyPropertyChanged("CapabilitySelected");
                                   NotifyPropertyChanged("CapabilityTuningsAvailable");
                                   NotifyPropertyChanged("CapabilityTuningsNotAvailable");
                               }
                       );
                   },
                    data =>
                    {
                        Device.BeginInvokeOnMainThread(
                                () =>
                                {
                                    if (capability != _selectedCapability)
                                        return;
                                    _selectedControllerResponded = false;
                                    NotifyPropertyChanged("CapabilityTuningsAvailable");
                                    NotifyPropertyChanged("CapabilityTuningsNotAvailable");
                                }
                        );
                    }
                    );
                }

                // Posted even when the capability is cleared, so the CapabilitySelected binding
                // turns false.
                Device.BeginInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged("SelectedCapability");
                    NotifyPropertyChanged("CapabilitySelected");
                }
                );
            }
        }

        public bool CapabilityTuningsAvailable { get { return _selectedControllerResponded; } }
        public bool CapabilityTuningsNotAvailable { get { return !_selectedControllerResponded; } }

		public bool CapabilitySelected { get { return SelectedCapability != null; } }

		/// <summary>
		/// Filtered by the selected category and rebuilt by UpdateView and
		/// SetSelectedLogicalDeviceCategory.
		/// </summary>
		public IEnumerable<LogicalDeviceVM> LogicalDevices { get; private set; } = null;

		public IList<LogicalDeviceCategoryM> LogicalDeviceCategories { get; private set; } = null;

		public LogicalDeviceCategoryM SelectedLogicalDeviceCategory { get; private set; } = null;

		/// <summary>
		/// Loaded with its control mappings by UpdateSelectedDeviceDetail; the mapping methods
		/// below change it in place.
		/// </summary>
		public LogicalDeviceConfigureVM SelectedLogicalDevice { get; private set; } = null;

        public bool LogicalDeviceSelected { get { return SelectedLogicalDevice != null; } }

        public bool NoLogicalDeviceSelected { get { return SelectedLogicalDevice == null; } }

        /// <summary>
        /// Publicly settable, and not assigned anywhere in this class.
        /// </summary>
        public IEnumerable<LogicalDeviceAttributeVM> Attributes { get; set; } = null;

		public LogicalDeviceControlConfigVM SelectedLogicalDeviceControl { get; private set; } = null;

		public IEnumerable<LogicalDeviceTypeM> LogicalDeviceTypes { get; private set; } = null;

		/// <summary>
		/// Rebuilds the controllers only when an operating net is selected; the logical devices and
		/// device types are reloaded in every case. complete runs only on the controller path,
		/// after every controller's settings request has answered, so with no operating net it is
		/// never called.
		/// </summary>
		public void UpdateView(Action complete = null)
		{
			// Update view depending on operating net selected
			if (_settingsVM.SelectedOperatingNet != null)
			{
                // ToArray fixes the repository result, so the view models and the pending-reply
                // count below work on one stable list.
                var controllerMs = Repository.GetControllers(_settingsVM.SelectedOperatingNet.ControllerNetId).ToArray();
                // Capabilities are loaded from the repository for each controller, one call per
                // controller, and stored as arrays.
                var controllersVMs = controllerMs.Select( ct => new ControllerVM()
				{
					ControllerId = ct.ControllerId,
					DisplayName = ct.DisplayName,
					Product = ct.Product,
					IPAddress = ct.IPAddress,
					MacAddress = ct.MacAddress,
					SSid = ct.SSid,
					Capabilities = Repository.GetCapabilities(ct.ControllerId).ToArray()
				}).ToArray();

				Controllers = controllersVMs;

				// The previous selection is restored by id: if id 7 was selected and controller 7
				// is still in the list it is selected again, otherwise the first controller is
				// selected, or null when the list is empty. This setter fires its own settings and
				// capability requests.
				SelectedController = (Controllers?.FirstOrDefault( ct => ct.ControllerId == selectedControllerId && selectedControllerId != null))  
			                      ?? (Controllers?.FirstOrDefault());

				selectedControllerId = SelectedController?.ControllerId;

				// SelectedCapability is the same first capability that the setter above already
				// chose.
				SelectedCapability = SelectedController?.Capabilities?.FirstOrDefault();

				Device.BeginInvokeOnMainThread(() =>
				{
					NotifyPropertyChanged("ControllersCount");
					NotifyPropertyChanged("Controllers");
					NotifyPropertyChanged("SelectedController");
					NotifyPropertyChanged("SelectedCapability");
				}
				);

                // Each controller's success or failure callback decrements count on the main
                // thread, and the one that reaches zero refreshes the display and calls complete.
                // For example, with 3 controllers where 2 answer and 1 fails, the third callback
                // to return brings count from 1 to 0. With no controllers, the else branch still
                // calls complete.
                var count = controllersVMs.Length;
                if (count > 0)
                {
                    foreach (var controller in controllersVMs)
                    {
                        // This request runs alongside the one from the SelectedController setter
                        // and fills in each controller's own view model, the selected one
                        // included.
                        WifiControllerService.GetProductSettings(controller.IPAddress, "/settings?channel=0",
                            data => {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    controller.Name = data.settings.name;
                                    controller.SerialNumber = data.settings.serialNumber.ToString();
                                    controller.HomeNetSSID = data.settings.sSID.ToString();
                                    controller.HomeNetPassword = data.settings.password.ToString();
                                    controller.RestartCount = data.settings.restartCount.ToString();
                                    controller.FirmwareVersion = data.settings.firmwareVersion.ToString();
                                    // IsOnline is set only on a successful reply; UpdateDisplay
                                    // later reads it for the selected controller.
                                    controller.IsOnline = true;
                                    controller.NewSSID = _settingsVM.SelectedHomeNet.SSID;
                                    controller.NewPassword = _settingsVM.SelectedHomeNet.Password;

                                    count--;
                                    if( count == 0) // all done
                                    {
                                        // The refresh is posted once more, so it runs after work
                                        // that is already queued on the main thread.
                                        Device.BeginInvokeOnMainThread(() => {
                                            UpdateDisplay(controllersVMs);
                                            complete?.Invoke();
                                        });
                                    }
                                });
                            },
                            data => {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    count--;
                                    if (count == 0) // all done
                                    {
                                        UpdateDisplay(controllersVMs);
                                        complete?.Invoke();
                                    }
                                });
                            }
                        );
                    }
                }
                else
                {
                    // With an empty list no requests are sent, so the refresh and complete are
                    // posted straight away.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UpdateDisplay(controllersVMs);
                        complete?.Invoke();
                    });
                }

            }

            // devices
            _logicalDeviceTypes = Repository.GetLogicalDeviceTypes()
                .Select(ld =>
                {
                    // Type names hold resource keys and are translated in place on the
                    // repository's objects; when GetString returns null the key itself is kept.
                    ld.LogicalDeviceTypeName = Resources.GetString(ld.LogicalDeviceTypeName) ?? ld.LogicalDeviceTypeName;

                    return ld;
                })
                .ToArray();

			// Device type names are translated the same way, so views show localized names.
			_logicalDevices = Repository.GetLogicalDevices()
				.Select( ld =>
					 {
						ld.LogicalDeviceTypeName = Resources.GetString(ld.LogicalDeviceTypeName) ?? ld.LogicalDeviceTypeName;

						return ld;
					 })
				.ToArray();

			// Example: an index of 2 selects LogicalDeviceCategories[2], and a null index selects
			// [0]. This requires the shared category list to be non-empty.
			SelectedLogicalDeviceCategory = (_logicalDeviceCategoryIndex != null) ?
				LogicalDeviceCategories[_logicalDeviceCategoryIndex??0]
				: LogicalDeviceCategories[0];

			// Both filters compare category ids, so devices and device types of other categories
			// stay in the cached arrays but are hidden.
			LogicalDevices = _logicalDevices.Where(
				ld => ld.LogicalDeviceCategoryId == SelectedLogicalDeviceCategory.LogicalDeviceCategoryId
			).ToArray();

			LogicalDeviceTypes = _logicalDeviceTypes.Where(
				ldt => ldt.LogicalDeviceCategoryId == SelectedLogicalDeviceCategory.LogicalDeviceCategoryId
            )
                .ToArray();

			// The two notifications are posted separately; LogicalDeviceTypes is assigned above
			// without being announced here.
			Device.BeginInvokeOnMainThread(
				() =>
				{
					NotifyPropertyChanged("DeviceCategories");
				}
			);
			Device.BeginInvokeOnMainThread(
				() =>
				{
					NotifyPropertyChanged("LogicalDevices");
				}
			);
		}

		/// <summary>
		/// Runs after all controller replies are in, and sets the shared tunings flag from the
		/// selected controller's IsOnline, so a controller that never answered shows tunings as
		/// unavailable.
		/// </summary>
		private void UpdateDisplay(ControllerVM[] controllersVMs)
		{
            _selectedControllerResponded = SelectedController?.IsOnline ?? false;
			Device.BeginInvokeOnMainThread(() =>
			{
				NotifyPropertyChanged("Controllers");
				NotifyPropertyChanged("SelectedController");
				NotifyPropertyChanged("SelectedCapability");
                NotifyPropertyChanged("ControllerTuningsAvailable");
			});
		}

		/// <summary>
		/// A null id clears the selection. Without an operating net no capabilities are offered, and
		/// ShowAll is passed on to the repository query.
		/// </summary>
		public void UpdateSelectedDeviceDetail(int? selectedLogicalDeviceId)
		{
			// The device is reloaded from the repository rather than taken from LogicalDevices, so
			// its detail reflects the current ShowAll value.
			if (selectedLogicalDeviceId != null)
			{
                // Without an operating net, 0 is passed as the controller net id.
                var logicalDevice = Repository.GetLogicalDeviceConfig(selectedLogicalDeviceId.Value,
                                                        _settingsVM.SelectedOperatingNet?.ControllerNetId ?? 0,
                                                        ShowAll
                                                        );
                // The type name is translated here as in UpdateView, because this object comes
                // straight from the repository.
                logicalDevice.LogicalDeviceTypeName = Resources.GetString(logicalDevice.LogicalDeviceTypeName) ?? logicalDevice.LogicalDeviceTypeName;
                SelectedLogicalDevice = logicalDevice;
			}
			else
				SelectedLogicalDevice = null;

			// Each notification is posted on its own, and all run on the main thread after this
			// method returns.
			Device.BeginInvokeOnMainThread(() =>
			{
				NotifyPropertyChanged("SelectedLogicalDevice");
            });
            Device.BeginInvokeOnMainThread(() =>
            {
                NotifyPropertyChanged("LogicalDeviceSelected");
            });
            Device.BeginInvokeOnMainThread(() =>
            {
                NotifyPropertyChanged("NoLogicalDeviceSelected");
            });
        }

		/// <summary>
		/// Scans the IP range of the selected operating net, which must be set. Controllers whose
		/// MAC address is new to this net are created with fresh ids and capabilities; the others
		/// keep their ids and get updated network details. UpdateView and then complete are posted
		/// to the main thread, and progress receives the service's (total, completeCount) counts.
		/// </summary>
		public void ScanControllers(Action complete = null, Action<int, int> progress = null, Action fail = null)
		{
			var startIP = _settingsVM.SelectedOperatingNet.StartIP;
			var endIP = _settingsVM.SelectedOperatingNet.EndIP;

			WifiControllerService.ScanControllers(startIP, endIP,
				controllers =>
				{
					// Loaded once per scan result and used both to split new from known
					// controllers and to find the id of each known one.
					var existingControllers = Repository.GetControllers(_settingsVM.SelectedOperatingNet.ControllerNetId);
					var newControllers = new List<ControllerM>();
					var capabilities = new List<CapabilityM>();
					// Ids continue from the stored maximums. Example: with a maximum controller id
					// of 4 and a maximum capability id of 10, two new controllers with 2 and 3
					// capabilities get controller ids 5 and 6 and capability ids 11–12 and 13–15.
					var nextControllerID = Repository.GetMaxControllerId() + 1;
					var nextCapabilityID = Repository.GetMaxCapabilityId() + 1;
					var capabilityTypes = Repository.GetCapabilityTypes().ToDictionary(ct => ct.CapabilityTypeId, ct => ct);

					// Matching is by MAC address against this net's stored controllers only, so
					// the same device stored under another net counts as new here.
					foreach (var controller in controllers
					 .Where(ct => !(existingControllers.Select(ect => ect.MacAddress).Contains(ct.MacAddress))))
					{
						var newController = new ControllerM()
						{
							DisplayName = controller.DisplayName,
							IPAddress = controller.IPAddress,
							ControllerId = nextControllerID,
							Product = controller.Product,
							MacAddress = controller.MacAddress,
							SSid = controller.SSid,
							ControllerNetId = _settingsVM.SelectedOperatingNet.ControllerNetId
						};

						// capabilities
						var controllerCapabilities = JsonConvert.DeserializeObject<CapabilityJM[]>(controller.Capability)
							.Select(cjm =>
							{
								// Every capability key in the scanned JSON must be a known
								// capability type; an unknown key makes the dictionary lookup
								// throw inside the callback before CreateControllers runs, so
								// nothing from that scan is stored.
								var capabilityType = capabilityTypes[cjm.capability];
								return new CapabilityM()
								{
									CapabilityId = nextCapabilityID++,
									CapabilityTypeId = capabilityType.CapabilityTypeId,
									ControllerId = nextControllerID,
									ControllerChannel = cjm.Channel
								};
							})
							.ToArray();

						newControllers.Add(newController);
						capabilities.AddRange(controllerCapabilities);

						// The controller id moves on only after its capabilities have been stamped
						// with the current value.
						nextControllerID++;
					}

					// New controllers and their capabilities are written in two batch calls after
					// the loop.
					Repository.CreateControllers(newControllers);
					Repository.CreateCapabilities(capabilities);

					// update allready existing controllers with new data
					newControllers.Clear();
					// The second pass visits the scanned controllers that the first pass skipped.
					foreach (var controller in controllers
					 .Where(ct => (existingControllers.Select(ect => ect.MacAddress).Contains(ct.MacAddress))))
					{
						// First cannot fail here, because the Where above admits only MAC
						// addresses present in existingControllers.
						var existingController = existingControllers.First(ect => ect.MacAddress == controller.MacAddress);
						// The update object carries the stored id together with the freshly
						// scanned name, IP address, product, MAC address and SSID.
						var newController = new ControllerM()
						{
							ControllerId = existingController.ControllerId,
							DisplayName = controller.DisplayName,
							IPAddress = controller.IPAddress,
							Product = controller.Product,
							MacAddress = controller.MacAddress,
							SSid = controller.SSid,
						};
						newControllers.Add(newController);
					}

					// update existing controllers with new details
					Repository.UpdateControllersM(newControllers);

					// UpdateView is posted before complete, so the reload's synchronous part has
					// run by the time the caller is told the scan is done.
					Device.BeginInvokeOnMainThread(() =>
					{
						UpdateView();
					}
					);

					Device.BeginInvokeOnMainThread(() =>
					{
						complete?.Invoke(); // all done
					}
					);
				},
				(total, completeCount) => {
					progress?.Invoke(total, completeCount);
				}
			); // scan for controllers
		}

		/// <summary>
		/// A non-null id requires SelectedLogicalDevice to be loaded; an id with no matching
		/// control gives null. No change notification is raised.
		/// </summary>
		public void SelectLogicalDeviceControl(int? logicalDeviceTypeControlId)
			{
				if (logicalDeviceTypeControlId != null)
					SelectedLogicalDeviceControl =
					    SelectedLogicalDevice.ControlConfigs.FirstOrDefault(cr => cr.LogicalDeviceTypeControlId == logicalDeviceTypeControlId.Value);
			else
				SelectedLogicalDeviceControl = null;
		}

		  /// <summary>
		  /// Maps the selected control to a controller channel, but only when the controller id or
		  /// the channel differs from the current mapping, so choosing the same capability again
		  /// neither writes nor notifies. SelectedLogicalDeviceControl must be set first, and the
		  /// whole selected device is written back to the repository.
		  /// </summary>
		  public void SetSelectedControlCapability(CapabilityVM selectedCapability)
		{
			if (selectedCapability.ControllerId != SelectedLogicalDeviceControl.ControllerId
				|| selectedCapability.ControllerChannel != SelectedLogicalDeviceControl.Channel)
			{
				// update display
				SelectedLogicalDeviceControl.ControllerId = selectedCapability.ControllerId;
				SelectedLogicalDeviceControl.Channel = selectedCapability.ControllerChannel;
				SelectedLogicalDeviceControl.ControllerDisplayName = selectedCapability.DisplayName;
				SelectedLogicalDeviceControl.ControllerIPAddress = selectedCapability.ControllerIPAddress;
				SelectedLogicalDeviceControl.CapabilityCommand = selectedCapability.Command;
				SelectedLogicalDeviceControl.CapabilitySettingsCommand = selectedCapability.SettingsCommand;

				NotifyPropertyChanged("SelectedLogicalDeviceControlMapping");

				// update capability
				UpdateSelectedLogicalDevice();

				// refresh display
				NotifyPropertyChanged("SelectedLogicalDevice");
                NotifyPropertyChanged("LogicalDeviceSelected");
                NotifyPropertyChanged("NoLogicalDeviceSelected");
            }
		}

		/// <summary>
		/// Negative indexes are ignored and leave the current category in place. The index is kept
		/// so that later UpdateView calls show the same category, and the notifications fire on the
		/// caller's thread.
		/// </summary>
		public void SetSelectedLogicalDeviceCategory(int logicalDeviceCategoryIndex)
		{
			if (logicalDeviceCategoryIndex >= 0)
			{
				_logicalDeviceCategoryIndex = logicalDeviceCategoryIndex;

				SelectedLogicalDeviceCategory = LogicalDeviceCategories[logicalDeviceCategoryIndex];

				LogicalDevices = _logicalDevices
					.Where(
						ld => ld.LogicalDeviceCategoryId == SelectedLogicalDeviceCategory.LogicalDeviceCategoryId
					)
					.ToArray();
				LogicalDeviceTypes = _logicalDeviceTypes.Where(
					ldt => ldt.LogicalDeviceCategoryId == SelectedLogicalDeviceCategory.LogicalDeviceCategoryId
				)
                    .ToArray();

				NotifyPropertyChanged("SelectedLogicalDeviceCategory");
				NotifyPropertyChanged("LogicalDeviceTypes");
				NotifyPropertyChanged("LogicalDevices");
			}
		}

		/// <summary>
		/// Writes the whole selected device, including its control mappings, through the
		/// repository.
		/// </summary>
		public void UpdateSelectedLogicalDevice()
		{
			Repository.UpdateSelectedLogicalDevice(SelectedLogicalDevice);
		}

		/// <summary>
		/// Clears only the controller id and the channel of the selected control; the other mapping
		/// fields keep their values. SelectedLogicalDeviceControl must be set.
		/// </summary>
		public void UnmapSelectedLogicalElementControl()
		{
			SelectedLogicalDeviceControl.ControllerId = null;
			SelectedLogicalDeviceControl.Channel = null;
            Repository.UpdateSelectedLogicalDevice(SelectedLogicalDevice);

            UpdateView(null);
        }

		/// <summary>
		/// Returns false with a localized message for a blank name, and false with the exception
		/// text on any failure. On success the new device is selected and its id is returned.
		/// </summary>
		public bool CreateLogicalDevice(string name, int logicalDeviceTypeId, out int newDeviceId, out string message)
		{
            newDeviceId = -1;
			message = string.Empty;

			if (string.IsNullOrWhiteSpace(name))
			{
				message = Resources.GetString("MSG_DEVICES_CREATE_NAMEEMPTY");
				return false;
			}
			else
			{
				try
				{
					// The id is one more than the largest in the cached list from the last
					// UpdateView: ids 1, 2 and 5 give 6, and an empty list gives 1.
					newDeviceId = _logicalDevices.Any() ? _logicalDevices.Max(ld => ld.LogicalDeviceId) + 1 : 1;
					var logicalDevice = new LogicalDeviceM()
					{
						LogicalDeviceId = newDeviceId,
						LogicalDeviceName = name,
						LogicalDeviceKey = Guid.NewGuid(),
						LogicalDeviceTypeId = logicalDeviceTypeId,
						StateId = 1
					};

					Repository.CreateLogicalDevice(logicalDevice);

					// add null attributes
					var logicalDeviceTypeAttributes = Repository.GetLogicalDeviceTypeAttributes(logicalDeviceTypeId);
					// One attribute row is created per attribute the type defines, with a neutral
					// raw value that matches its type.
					foreach(var lda in logicalDeviceTypeAttributes)
					{
						var logicalDeviceAttribute = new LogicalDeviceAttributeM()
						{
							LogicalDeviceId = logicalDevice.LogicalDeviceId,
							LogicalDeviceTypeAttributeId = lda.LogicalDeviceTypeAttributeId
						};
						// Attribute types not listed here leave RawValue unset.
						switch(lda.AttributeType)
						{
							case LogicalDeviceAttributeType.String:
								logicalDeviceAttribute.RawValue = string.Empty;
								break;
							case LogicalDeviceAttributeType.Double:
								logicalDeviceAttribute.RawValue = "0.0";
								break;
							case LogicalDeviceAttributeType.Integer:
								logicalDeviceAttribute.RawValue = "0";
								break;
							case LogicalDeviceAttributeType.Bool:
								logicalDeviceAttribute.RawValue = "false";
								break;
						}

						Repository.CreateLogicalDeviceAttribute(logicalDeviceAttribute);
					}

					// UpdateView reloads the cache before the new device is selected, so the next
					// create sees this id.
					UpdateView();
					UpdateSelectedDeviceDetail(newDeviceId);
				}
				catch (Exception exc)
				{
					// An exception after CreateLogicalDevice leaves the device and any attributes
					// already written in the repository.
					message = exc.Message;
					return false;
				}

				return true;
			}
		}

		public string RawValue
		{
			get;
			set;
		}

		/// <summary>
		/// Changing the flag reloads the selected device's detail so the new filter takes effect at
		/// once.
		/// </summary>
		public bool ShowAll
		{
			get { return _showAll; }
			set
			{
				_showAll = value;
				if (SelectedLogicalDevice != null) UpdateSelectedDeviceDetail(SelectedLogicalDevice.LogicalDeviceId);
			}
		}

		/// <summary>
		/// Appends ".told" to the file name and saves all of the repository's devices as indented
		/// JSON. Returns false with a message when no file service is registered or when saving
		/// throws.
		/// </summary>
		public bool ExportDevices(string fileName, out string message)
		{
			message = string.Empty;
			var fileService = DependencyService.Get<IFileService>();
			if (fileService != null)
			{
				try
				{
					var logicalDevices = new DevicesSM()
					{
						LogicalDevices = Repository.GetLogicalDeviceSMs()
					};
					var payload = JsonConvert.SerializeObject(logicalDevices, Formatting.Indented);
					fileService.Save(fileName + ".told", payload);

					return true;
				}
				catch (Exception exc)
				{
					message = exc.Message;
					return false;
				}
			}
			else
			{
				message = Resources.GetString("MSG_FILE_SERVICENOTAVAILABLE");
				return false;
			}
		}

		/// <summary>
		/// Reads the ".told" file, maps the devices' referenced controllers through the repository,
		/// then updates the stored devices and reloads the view. Any exception, a malformed file
		/// included, turns into false with its message.
		/// </summary>
		public bool ImportDevices(string fileName, out string message)
		{
			message = string.Empty;
			var fileService = DependencyService.Get<IFileService>();
			if (fileService != null)
			{
				try
				{
					var payload = fileService.Read(fileName + ".told");

					var logicalDevices = JsonConvert.DeserializeObject<DevicesSM>(payload);
					var gatewayDictionary = Repository.LookupMappedControllers(logicalDevices.LogicalDevices);

					Repository.UpdateLogicalDevices(logicalDevices.LogicalDevices, gatewayDictionary);

					UpdateView();

					return true;
				}
				catch (Exception exc)
				{
					message = exc.Message;
					return false;
				}
			}
			else
			{
				message = Resources.GetString("MSG_FILE_SERVICENOTAVAILABLE");
				return false;
			}
		}

        public void TapSelectedLogicalElementControl()
        {
            // SelectedLogicalDevice must be set.
            SelectedLogicalDevice.Tapped(true, null, true);
        }

        /// <summary>
        /// Sends {"command":{"channel":0,"name":…}} to the selected controller; after the send
        /// callback, the settings are saved to flash and the view reloads. NewName is not checked
        /// here, since ApplyAllControllerTunings does that first.
        /// </summary>
        public void SaveNewName()
        {
            var newName = SelectedController.NewName; // as initialized after retrieval of data

            var setName = new { command = new { channel = 0, name = newName } };
            WifiControllerService.SendData(setName, 
                                            SelectedController.IPAddress, "/config?command=settings",
                                            () => {
                                                SaveToFlash(0, "settings");
                                                Device.BeginInvokeOnMainThread(() => {
                                                        UpdateView();
                                                    }
                                                );
                                            }
            );
        }

        public void ClearRestartCount()
        {
            // Resets the controller's restart counter through the same settings command, then
            // saves to flash and reloads.
            var clearRestartCount = new { command = new { channel = 0, restartCount = 0 } };
            WifiControllerService.SendData(clearRestartCount,
                                            SelectedController.IPAddress, "/config?command=settings",
                                            () => {
                                                SaveToFlash(0, "settings");
                                                Device.BeginInvokeOnMainThread(() => {
                                                        UpdateView();
                                                    }
                                                );
                                            }
            );
        }

        /// <summary>
        /// Applies the new name first and the new serial number second; each is skipped when empty.
        /// An invalid value sets Message and stops, so an invalid name also keeps a valid serial
        /// number from being sent. Local values and the stored name change right away, without
        /// waiting for the controller's reply.
        /// </summary>
        public void ApplyAllControllerTunings()
        {
            var message = string.Empty;

            if (!string.IsNullOrEmpty(SelectedController.NewName))
                if (ControllerNameValid(SelectedController.NewName, out message))
                {
                    SaveNewName();
                    SelectedController.DisplayName = SelectedController.NewName;
                    Repository.UpdateControllerName(SelectedController.ControllerId,
                                                SelectedController.DisplayName);
                }
                else
                {
                    Message = message;
                    return;
                }

            if (!string.IsNullOrEmpty(SelectedController.NewSerialNumber))
                if (ControllerSerialNumberValid(SelectedController.NewSerialNumber, out message))
                {
                    SaveNewSerialNumber();
                    SelectedController.SerialNumber = SelectedController.NewSerialNumber;
                }
                else
                {
                    Message = message;
                    return;
                }

            // Reached only when every non-empty value passed validation.
            Message = string.Empty;
        }

        public void RestoreFactorySettings()
        {
            // Sends settings = 0 on channel 0, followed by the same save-to-flash and reload as
            // the other settings commands.
            var restore = new { command = new { channel = 0, settings = 0 } };

            WifiControllerService.SendData(restore, 
                                            SelectedController.IPAddress, "/config?command=settings",
                                            () => {
                                                SaveToFlash(0, "settings");
                                                Device.BeginInvokeOnMainThread(() => {
                                                        UpdateView();
                                                    }
                                                );
                                            }
            );
        }
        
        /// <summary>
        /// Example: "abcd" passes and "abc" fails. The caller has already ruled out null and empty
        /// names.
        /// </summary>
        private bool ControllerNameValid(string newName, out string message)
        {
            message = string.Empty;
            if (newName.Length > 3)
                return true;

            message = "New name too short";
            return false;
        }

        /// <summary>
        /// The digits are checked before the length: "1234a678" fails on digits and "1234567" on
        /// length. Eight digits are at most 99,999,999, which fits in an Int32.
        /// </summary>
        private bool ControllerSerialNumberValid(string newSerNo, out string message)
        {
            message = string.Empty;
            foreach (var ch in newSerNo)
                if (!Char.IsDigit(ch))
                {
                    message = "String contains non-digits.";
                    return false;
                } 
            
            if (newSerNo.Length != 8)
            {
                message = "Serial number wrong length.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// The serial number is sent as an integer, so leading zeros are dropped: "00001234" goes
        /// out as 1234. When parsing fails, nothing is sent.
        /// </summary>
        public void SaveNewSerialNumber()
		{
            var newSerialNumber = SelectedController.NewSerialNumber; // as initialized after retrieval of data
            int newNumber;
            if (Int32.TryParse(newSerialNumber, out newNumber))
            {
                var setSerNo = new { command = new { channel = 0, serialNumber = newNumber } };
                WifiControllerService.SendData(setSerNo, 
                                                SelectedController.IPAddress, "/config?command=settings",
                                                () => {
                                                    SaveToFlash(0, "settings");
                                                    Device.BeginInvokeOnMainThread(() => {
                                                            UpdateView();
                                                        }
                                                    );
                                                }
                );
            }
        }

        /// <summary>
        /// Builds one command holding the capability's channel and every tuning that has a
        /// NewValue. Each value is checked by type, and the first one that fails returns false
        /// before anything is sent. A true result means the request was issued, not that the
        /// controller accepted it.
        /// </summary>
        public bool SaveTunings(out string message)
        {
            message = Resources.GetString("MSG_CONTROLLERS_TUNINGSSENT_MSG"); // assume success

			// all arguments go in one payload with a channel property and one property per tuning command
			dynamic payload = new ExpandoObject();
			// Taken before the send, so the save-to-flash in the callback uses this channel even
			// if the selection changes in the meantime.
			var capabilityChannel = this._selectedCapability.ControllerChannel;
 			// An ExpandoObject can be filled as a dictionary, which lets tuning command names
 			// become JSON property names.
 			IDictionary<string, object> payloadProperties = payload as IDictionary<string, object>;
			payloadProperties.Add("channel", capabilityChannel);

			foreach (var cap in SelectedCapability.Tunings
									.Where(tu => !string.IsNullOrEmpty(tu.NewValue))
                  )
			{
				switch (cap.TuningValueType)
				{
					case TuningValueType.Text:
						// Text values longer than the tuning's MaxCharacters are rejected.
						if (cap.NewValue.Length <= cap.MaxCharacters)
							payloadProperties.Add(cap.Command, cap.NewValue);
						else
						{
							message = Resources.GetString("MSG_CONTROLLERS_TUNINGSRANGEVIOL_MSG");
							return false;
						}
						break;
					case TuningValueType.Integer:
						var intVal = 0;
						if (Int32.TryParse(cap.NewValue, out intVal))
						{
							// The bounds are inclusive: with a minimum of 0 and a maximum of 100,
							// "100" is sent and "150" is rejected.
							if (intVal >= cap.MinimumIntValue
								&& intVal <= cap.MaximumIntValue)
								payloadProperties.Add(cap.Command, intVal);
							else
							{
								message = Resources.GetString("MSG_CONTROLLERS_TUNINGSRANGEVIOL_MSG");
								return false;
							}
						}
						else
						{
							message = Resources.GetString("MSG_CONTROLLERS_TUNINGSRANGEVIOL_MSG");
							return false;
						}
						break;
					case TuningValueType.Boolean:
						bool boolVal = false;
						// Boolean.TryParse accepts "true" and "false" in any letter case; anything
						// else is rejected. Tuning types not handled by this switch are left out
						// of the payload.
						if (Boolean.TryParse(cap.NewValue, out boolVal))
							payloadProperties.Add(cap.Command, boolVal);
						else
						{
							message = Resources.GetString("MSG_CONTROLLERS_TUNINGSRANGEVIOL_MSG");
							return false;
						}
						break;
				}
			}

			// For channel 2 and a tuning "x" set to 5 this serializes as
			// {"command":{"channel":2,"x":5}}.
			var command = new {
				command = payload
			};

			var settingsCommand = this.SelectedCapability.SettingsCommand;

			WifiControllerService.SendData(command,
											SelectedController.IPAddress, "/config?command=" + settingsCommand,
											() => {
												SaveToFlash(capabilityChannel, settingsCommand);
												Device.BeginInvokeOnMainThread( () =>
												{
													UpdateView();
												});

											}
			);

            return true;
        }

        public void OnControllersHomeNetDetailsApply()
        {
            var newSSID = SelectedController.NewSSID; // as initialized after retrieval of data
            var newPassword = SelectedController.NewPassword; // as initialized after retrieval of data

            // Serializes as {"wifi":{"jData":{"network":{"sSID":…,"password":…}}}} and goes to the
            // wifi command. No save-to-flash follows it.
            var setHomeNetDetail = new { wifi = new { jData = new { network = new { sSID = newSSID, password = newPassword } } } };
            WifiControllerService.SendData(setHomeNetDetail, 
                                            SelectedController.IPAddress, "/config?command=wifi",
                                            () => {
                                                Device.BeginInvokeOnMainThread(() => {
														UpdateView();
                                                    }
                                                );
                                            }
            );
        }

        /// <summary>
        /// Sends {"command":{"channel":n,"save":1}} to the given settings command without a
        /// callback. It reads SelectedController when it runs, which for the callers here is when
        /// their earlier send has completed.
        /// </summary>
        public void SaveToFlash(int channel, string settingsCommand="settings")
        {
            var command = new { command = new { channel = channel, save = 1 } } ; // { "channel" => 0, "save" => 1 }

			WifiControllerService.SendData(command, 
                                            SelectedController.IPAddress, "/config?command=" + settingsCommand,
                                            null
            );
        }

        public void OnControllersHomeNetClearApply()
        {
            // Sends clear = 1 inside the same wifi envelope as the home-net details, then reloads
            // the view.
            var clear = new { wifi = new { jData = new { network = new { clear = 1 } } } };
            WifiControllerService.SendData(clear, 
                                            SelectedController.IPAddress, "/config?command=wifi",
                                            () => {
                                                Device.BeginInvokeOnMainThread(() => {
                                                        UpdateView();
                                                    }
                                                );
                                            }
            );
        }

        /// <summary>
        /// Returns false with a localized message when no device is selected; repository exceptions
        /// come back as their message.
        /// </summary>
        public bool DeleteSelectedLogicalDevice(out string message)
		{
			message = string.Empty;
			try
			{
				if (SelectedLogicalDevice != null)
				{
					Repository.DeleteLogicalDevice(SelectedLogicalDevice.LogicalDeviceId);
					UpdateView();
					return true;
				}
				else
				{
					message = Resources.GetString("MSG_DEVICE_DELETE_NODEVICESELECTED");
					return false;
				}
			}
			catch (Exception exc)
			{
				message = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// Removes all stored devices and reloads, so the device lists are empty afterwards.
		/// </summary>
		public bool ClearLogicalDevices(out string message)
		{
			message = string.Empty;
			try
			{
				Repository.ClearLogicalDevices();
				UpdateView();
				return true;
			}
			catch (Exception exc)
			{
				message = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// The name is set on the selected device object before it is written, so if the write
		/// throws, the object keeps the new name while the method returns false.
		/// </summary>
		public bool RenameSelectedLogicalDevice(string newName, out string message)
		{
			message = string.Empty;

			if (string.IsNullOrWhiteSpace(newName))
			{
				message = Resources.GetString("MSG_DEVICES_RENAME_NAMEEMPTY");
				return false;
			}
			else
			{
				try
				{
					if (SelectedLogicalDevice != null)
					{
						SelectedLogicalDevice.LogicalDeviceName = newName;

						Repository.UpdateSelectedLogicalDevice(SelectedLogicalDevice);
						UpdateView();

						return true;
					}
					else
					{
						message = Resources.GetString("MSG_DEVICE_RENAME_NODEVICESELECTED");
						return false;
					}
				}
				catch (Exception exc)
				{
					message = exc.Message;
					return false;
				}
			}
		}

		/// <summary>
		/// After the delete, UpdateView cannot find the old id and selects the first remaining
		/// controller.
		/// </summary>
		public bool DeleteSelectedController(out string message)
		{
			message = string.Empty;
			try
			{
                if (SelectedController != null)
				{
					Repository.DeleteController(SelectedController.ControllerId);
					UpdateView();
					return true;
				}
				else
				{
					message = Resources.GetString("MSG_CONTROLLER_DELETE_NODEVICESELECTED");
					return false;
				}
			}
			catch (Exception exc)
			{
				message = exc.Message;
				return false;
			}
		}

		public bool ClearControllers(out string message)
		{
			message = string.Empty;
			try
			{
				// After clearing, UpdateView finds no controllers, so SelectedController becomes
				// null.
				Repository.ClearControllers();
				UpdateView();
				return true;
			}
			catch (Exception exc)
			{
				message = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// The controllers page calls these with callbacks: complete on success; on failure the
		/// message reaches exception as an Exception, then fail runs.
		/// </summary>
		public void ForgetController(Action<Exception> exception, Action complete, Action fail)
		{
			Report(DeleteSelectedController(out var message), message, exception, complete, fail);
		}

		public void ClearAllControllers(Action<Exception> exception, Action complete, Action fail)
		{
			Report(ClearControllers(out var message), message, exception, complete, fail);
		}

		public void ExportControllers(string fileName, Action<Exception> exception, Action<string> complete, Action fail)
		{
			string message;
			// The && stops an invalid file name from reaching the export, and its message is
			// passed on instead; complete receives the file name.
			Report(ValidFileName(fileName, out message) && ExportControllers(fileName, out message), message, exception, () => complete(fileName), fail);
		}

		public void ImportControllers(string fileName, Action<Exception> exception, Action<string> complete, Action fail)
		{
			string message;
			// The import runs only if the file name passes validation.
			Report(ValidFileName(fileName, out message) && ImportControllers(fileName, out message), message, exception, () => complete(fileName), fail);
		}

		/// <summary>
		/// The file name is checked first, as for maps and devices; without a file service the
		/// export or import itself reports that.
		/// </summary>
		static bool ValidFileName(string fileName, out string message)
		{
			message = string.Empty;
			var fileService = DependencyService.Get<IFileService>();
			// Without a file service the name counts as valid, so that the export or import
			// reports the missing service itself.
			return fileService == null || fileService.IsValidFileName(fileName, out message);
		}

		/// <summary>
		/// On failure exception receives the message wrapped in an Exception before fail runs; on
		/// success only complete runs.
		/// </summary>
		static void Report(bool success, string message, Action<Exception> exception, Action complete, Action fail)
		{
			if (success)
				complete();
			else
			{
				exception(new Exception(message));
				fail();
			}
		}

		  public IEnumerable<ImportFileVM> GetDeviceImportFiles()
		  {
			  var fileService = DependencyService.Get<IFileService>();
			  // Lists the ".told" files; an empty array is returned when there is no file service
			  // or it returns null.
			  var files = fileService?.GetRoamingFiles(".told")?.ToArray()
				  ?? new ImportFileVM[0] { };

			  return files;
		  }

		  public IEnumerable<ImportFileVM> GetControllerImportFiles()
		  {
			  var fileService = DependencyService.Get<IFileService>();
			  // Same as the device list, but for ".toc" controller files.
			  var files = fileService?.GetRoamingFiles(".toc")?.ToArray()
				  ?? new ImportFileVM[0] { };

			  return files;
		  }

		  /// <summary>
		  /// Reads the ".toc" file, updates the stored controllers from it and reloads the view;
		  /// any failure comes back as false with the exception message.
		  /// </summary>
		  public bool ImportControllers(string fileName, out string message)
		  {
			  message = string.Empty;
			  var fileService = DependencyService.Get<IFileService>();
			  if (fileService != null)
			  {
				  try
				  {
					  var payload = fileService.Read(fileName + ".toc");
					  var controllers = JsonConvert.DeserializeObject<ControllersSM>(payload);

					  Repository.UpdateControllers(controllers.Controllers);

					  UpdateView();

					  return true;
				  }
				  catch (Exception exc)
				  {
					  message = exc.Message;
					  return false;
				  }
			  }
			  else
			  {
				  message = Resources.GetString("MSG_FILE_SERVICENOTAVAILABLE");
				  return false;
			  }
		  }

		  /// <summary>
		  /// Saves all of the repository's controllers as indented JSON under the file name plus
		  /// ".toc".
		  /// </summary>
		  public bool ExportControllers(string fileName, out string message)
		  {
			  message = string.Empty;
			  var fileService = DependencyService.Get<IFileService>();
			  if (fileService != null)
			  {
				  try
				  {
					  var controllers = new ControllersSM()
					  {
						  Controllers = Repository.GetControllerSMs()
					  };
					  var payload = JsonConvert.SerializeObject(controllers, Formatting.Indented);
					  fileService.Save(fileName + ".toc", payload);

					  return true;
				  }
				  catch (Exception exc)
				  {
					  message = exc.Message;
					  return false;
				  }
			  }
			  else
			  {
				  message = Resources.GetString("MSG_FILE_SERVICENOTAVAILABLE");
				  return false;
			  }
		  }

	}
}
