namespace Contract.Model
{
    using Contract.Enum;
    using Interface;
    using Contract.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
	using Newtonsoft.Json;
	using Contract.ViewModel.Maps;
    using Xamarin.Forms;

    /// <summary>
    /// Represents the map data for the App and a instance of it represents
    /// a specific (selected) map.
    /// </summary>
    public class MapsVM : BaseVM
    {
        #region Fields
        private RegionMapVM _selectedMap;
        private CancellationTokenSource _heartbeatCancellationTokenSource;
        private Task heartbeatTask;
        private bool _powerOn;
        private int _remainingHeartbeatDeviceCount = 0;
        #endregion

        #region Constructors
        public MapsVM() { }

        public MapsVM(IWifiControllerService wifiControllerService, ITowerRepository repository)
            : base(wifiControllerService, repository)
        {
        }

        public MapsVM(IWifiControllerService wifiControllerService, ITowerRepository repository, PageModel pageModel)
            : base(wifiControllerService, repository, pageModel)
        {
        }        
        #endregion

        #region Properties
        /// <summary>
        /// List of MapFeatureVM information for each of the possible types of static features available to
        /// configure a map.
        /// </summary>
        /// <value>The map features.</value>
        public IEnumerable<MapFeatureVM> MapFeatures
        {
            get;
            set;
        }


        /// <summary>
        /// List of logical devices that are available to be placed on a map.
        /// </summary>
        /// <value>The logical devices.</value>
        public IEnumerable<LogicalDeviceVM> LogicalDevices
        {
            get;
            set;
        }


        /// <summary>
        /// List of summaries for maps that are available for use or to configure.
        /// </summary>
        /// <value>The maps.</value>
        public IEnumerable<RegionMapM> Maps
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the currently selected map.  This will be null if no
        /// maps are currently loaded.
        /// </summary>
        /// <value>The selected map.</value>
        public RegionMapVM SelectedMap
        {
            get
            {
                return _selectedMap;
            }
            set
            {
                _selectedMap = value;

                // Notifications are posted to the UI thread because this setter is also reached
                // from background work, and bindings must update on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                    {
                        // IsMapSelected and IsNoMapSelected are derived from SelectedMap, so they
                        // are raised together with it to keep bound panels in step.
                        NotifyPropertyChanged("SelectedMap");
                        NotifyPropertyChanged("IsMapSelected");
                        NotifyPropertyChanged("IsNoMapSelected");
                    });
            }
        }


        /// <summary>
        /// Returns true if a map is selected (and loaded). This is handy for
        /// databinding to an "hidden" property where a panel is only available 
        /// when a map is selected.
        /// </summary>
        /// <value>The is map selected.</value>
        public bool IsMapSelected
        {
            get
            {
                return SelectedMap != null;
            }
        }


        /// <summary>
        /// Returns true if no there is no map selected. This is handy for
        /// databinding to an "hidden" property where a panel is only available
        /// when no map is selected.
        /// </summary>
        /// <value>The is no map selected.</value>
        public bool IsNoMapSelected
        {
            get
            {
                return SelectedMap == null;
            }
        }
        
        /// <summary>
        /// Gets or sets the last feature id.
        /// </summary>
        /// <value>The last feature id.</value>
        public int LastFeatureId
        {
            get;
            set;
        }
        #endregion

        #region Methods

        #region Data
        /// <summary>
        /// Updates the view by calling the repository to get MapFeatures (static content),
        /// LogicalDevices and the list of all current Maps. Results are placed into properties
        /// for the view model.
        /// </summary>
        public void UpdateView()
        {
            // request map feature data
            MapFeatures = new[] 
            { 
                new MapFeatureVM() 
                { 
                    // The ids 1 to 4 are fixed here and do not follow the numeric order of
                    // StaticFeatureType, where Label comes after OverPass.
                    MapFeatureId = 1, 
                    MapFeatureName = Resources.GetString("DT_STATFEAT_TRACK"),
                    StaticFeatureType = Contract.Enum.StaticFeatureType.Track
                },
                new MapFeatureVM() 
                { 
                    MapFeatureId = 2,
                    MapFeatureName = Resources.GetString("DT_STATFEAT_BUILDING"),
                    StaticFeatureType = Contract.Enum.StaticFeatureType.Building
                },
                new MapFeatureVM() 
                { 
                    MapFeatureId = 3, 
                    MapFeatureName = Resources.GetString("DT_STATFEAT_LABEL"),
                    StaticFeatureType = Contract.Enum.StaticFeatureType.Label
                },
                new MapFeatureVM() 
                { 
                    MapFeatureId = 4, 
                    MapFeatureName = Resources.GetString("DT_STATFEAT_OVERPASS"),
                    StaticFeatureType = Contract.Enum.StaticFeatureType.OverPass
                }
            };

            Device.BeginInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged("MapFeatures");
                });


            // request logical device data
            LogicalDevices = Repository.GetLogicalDevices()
				.Select(ld => 
					{
						// When no resource matches the stored type name, the original name is kept
						// instead of showing null.
						ld.LogicalDeviceTypeName = Resources.GetString(ld.LogicalDeviceTypeName) ?? ld.LogicalDeviceTypeName;
						return ld;
					})
				.ToList();

            Device.BeginInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged("LogicalDevices");
                });

            // request map summary data
			var empty = Resources.GetString("DT_MAPS_NONE");
            // The placeholder entry with id -1 is put first so the picker always has an item, even
            // when the repository holds no maps.
            var emptyMap = new[] { new RegionMapM { RegionName = empty, RegionMapId = -1 } };

            // Because the placeholder sits in Maps, Maps.Any() is always true after UpdateView,
            // and the -1 entry takes part in the Max used by CreateNew.
            Maps = emptyMap.Concat(Repository.GetRegionMapSummaries().ToList());

            // get the max feature id from the repository
            this.LastFeatureId = Repository.GetMaxFeatureId();

            Device.BeginInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged("Maps");
                });
        }


        /// <summary>
        /// Updates the tracks for the map's region id.
        /// </summary>
        /// <param name="tracks">Tracks.</param>
        /// <param name="regionMapId">Region map identifier.</param>
        public void UpdateTracks(IEnumerable<StaticFeatureM> tracks, int regionMapId)
        {
            Repository.UpdateTracks(tracks, regionMapId);
        }


        /// <summary>
        /// Updates the mapped logical devices.
        /// </summary>
        /// <param name="logicalDevices">Logical devices.</param>
        /// <param name="regionMapId">Region map identifier.</param>
        public void UpdateMappedLogicalDevices(IEnumerable<MappedLogicalDeviceVM> logicalDevices, int regionMapId)
        {
            Repository.UpdateMappedLogicalDevices(logicalDevices, regionMapId);
        }


        /// <summary>
        /// Updates the connects.
        /// </summary>
        /// <param name="featureConnects">Feature connects.</param>
        /// <param name="regionMapId">Region map identifier.</param>
        public void UpdateConnects(IEnumerable<FeatureConnectM> featureConnects, int regionMapId)
        {
            Repository.UpdateFeatureConnects(featureConnects, regionMapId);
        }

        #endregion

        #region Actions        
        /// <summary>
        /// Gets the region map by the id and sets it to be the currently selected map.
        /// When connected, the state of each mapped capability is refreshed from the
        /// controllers.
        /// </summary>
        /// <param name="regionMapId">Region map identifier.</param>
        public void GetRegionMap(int regionMapId, bool isConnected)
        {
            SelectedMap = Repository.GetRegionMap(regionMapId);

            // refresh the state images for a selected map
            if (isConnected)
            {
                // This needs a successful repository lookup, because SelectedMap is dereferenced
                // here without a null check.
                foreach (var ld in SelectedMap.MappedCapabilities)
                {
                    // Null callbacks are passed because this is a one-off refresh, and no
                    // completion counting is needed.
                    ld.SetStateFromControllers(null, null, null);
                }
            }

           Device.BeginInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged("SelectedMap");
                    NotifyPropertyChanged("IsMapSelected");
                });
        }


        /// <summary>
        /// Reloads the last selected map if there was one.
        /// </summary>
        public void ReloadRegionMap(bool isConnected)
        {
            if (SelectedMap != null)
                GetRegionMap(SelectedMap.RegionMapId,
                            isConnected);
        }


        /// <summary>
        /// Creates a new map.
        /// </summary>
        /// <returns><c>true</c>, if map was created, <c>false</c> otherwise.</returns>
        /// <param name="mapName">Map name.</param>
        /// <param name="newMapId">New map identifier.</param>
        /// <param name="message">Message.</param>
        public bool CreateNew(string mapName, out int newMapId, out string message)
        {
            message = string.Empty;
            newMapId = -1;

            try
            {
                // IsNullOrWhiteSpace already covers the null and empty cases, so a blank name ends
                // in the "name empty" message.
                if (!string.IsNullOrEmpty(mapName) && !string.IsNullOrWhiteSpace(mapName))
                {
                    // create a new map model
                    int nextId = Maps.Any() ? Maps.Max(mp => mp.RegionMapId) + 1 : 1;
                    var mapSummary = new RegionMapM { RegionMapId = nextId, RegionName = mapName };

                    // add the map to the repository
                    Repository.CreateRegionMap(mapSummary);

                    // update the view (refresh data in view model and view)
                    UpdateView();

                    newMapId = nextId;
                    return true;
                }

                message = Resources.GetString("MSG_MAPS_CREATE_NAMEEMPTY");
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exports the selected map to its own file.
        /// It will serialize an "Exchange model" (string) which will be saved to
        /// the hard drive (ie. roaming profile).
        /// </summary>
        /// <returns><c>true</c>, if selected map was exported, <c>false</c> otherwise.</returns>
        /// <param name="fileName">File name.</param>
        /// <param name="message">Message.</param>
        public bool ExportSelectedMap(string fileName, out string message)
		{
			message = string.Empty;
			// The file service comes from the platform at runtime and may not be registered, so
			// every file operation checks it for null first.
			var fileService = DependencyService.Get<IFileService>();

			if (fileService != null)
			{
				try
				{
                    // SelectedMap must be set, because a null value throws here and the catch
                    // turns the exception into the returned message.
                    var map = Repository.GetRegionMapSM(SelectedMap.RegionMapId);

                    // serialize the composite structure into json
					var mapSerialized = JsonConvert.SerializeObject(map, Formatting.Indented);

                    // write the serialized json map structure to a file (*.tom)
					fileService.Save(fileName + ".tom", mapSerialized);

					return true;
				}
				catch (Exception ex)
				{
					message = ex.Message;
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
        /// Imports an external map file using the selected file (from file selection dialog).
        /// </summary>
        /// <returns><c>true</c>, if map was imported, <c>false</c> otherwise.</returns>
        /// <param name="newMapId">New map identifier.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="message">Message.</param>
        public bool ImportMap(string fileName, out int newMapId, out string message)
        {
            message = string.Empty;
            newMapId = -1;

			var fileService = DependencyService.Get<IFileService>();

			if (fileService != null)
			{
                try
                {
                    // read the serialized file content
                    var mapSerialized = fileService.Read(fileName + ".tom");

					var map = JsonConvert.DeserializeObject<RegionMapSM>(mapSerialized);
                    // LastFeatureId is passed so imported features can be numbered after the
                    // existing ones. A negative result means the map was refused.
                    newMapId = Repository.UpdateMap(map, LastFeatureId);

                    // Id 0 counts as success here, since only negative ids are refused.
                    if (newMapId >= 0)
                    {
                        UpdateView();
                        return true;
                    }
                        
                    message = Resources.GetString("MSG_MAP_IMPORT_ALREADYEXISTS");
                    return false; 
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    return false;
                }
			}

			message = Resources.GetString("MSG_FILE_SERVICENOTAVAILABLE");
			return false;
        }
        

        /// <summary>
        /// Closes the selected map by setting any references to data in the 
        /// Region map structure to null.
        /// </summary>
        public void CloseSelectedMap()
        {
            SelectedMap = null;
            LogicalDevices = null;
            MapFeatures = null;

            // These notifications are raised on the calling thread, unlike those posted by the
            // setter, so the bound properties change twice.
            NotifyPropertyChanged("SelectedMap");
            NotifyPropertyChanged("IsMapSelected");
            NotifyPropertyChanged("IsNoMapSelected");
        }


        /// <summary>
        /// Deletes the selected map from the repository.
        /// </summary>
        public bool DeleteSelected(out string message)
        {
            message = string.Empty;

            try
            {
                // The repository is deleted from first and then reloaded, so Maps no longer lists
                // the map when SelectedMap is cleared.
                Repository.DeleteRegionMap(SelectedMap.RegionMapId);
                UpdateView();
                SelectedMap = null;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Renames the selected map.
        /// </summary>
        /// <param name="newName">New name.</param>
        public bool RenameSelected(string newName, out string message)
        {
            message = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(newName))
                {
                    // The name is changed on the selected map in memory before it is saved, so a
                    // failed save still leaves the new name on screen.
                    SelectedMap.RegionName = newName;
                    Repository.UpdateRegionMap(SelectedMap);
                    UpdateView();
                    return true;
                }

                message = Resources.GetString("MSG_MAPS_RENAME_NAMEEMPTY");
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Handles the tap event on a grouped set of items.
        /// </summary>
        /// <param name="featureIds">Feature identifiers.</param>
		public void GroupTapped(IEnumerable<int> featureIds, bool isConnected)
        {
            SelectedMap.GroupTapped(featureIds, isConnected);
        }
        #endregion

        #region Heartbeat Logic
        /// <summary>
        /// Only one cancellation source is tracked, so calling this twice cancels the first loop
        /// before the second starts; each loop watches the token it was started with.
        /// </summary>
        public void StartHeartbeat(Action<bool> complete = null, Action fail = null)
        {
            _heartbeatCancellationTokenSource?.Cancel();
            _heartbeatCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _heartbeatCancellationTokenSource.Token;
            heartbeatTask = Task.Factory.StartNew(() => HeartbeatUpdate(cancellationToken, complete, fail),
                                                    _heartbeatCancellationTokenSource.Token,
                                                       TaskCreationOptions.LongRunning,
                                                          TaskScheduler.Default);
            // The counter is reset after StartNew, so a loop that has already started may briefly
            // see a count left over from an earlier run.
            _remainingHeartbeatDeviceCount = 0;
        }


        public void StopHeartbeat()
        {
            if (_heartbeatCancellationTokenSource != null)
                _heartbeatCancellationTokenSource.Cancel();
            _remainingHeartbeatDeviceCount = 0;
        }


        private void HeartbeatUpdate(CancellationToken cancellationToken, Action<bool> complete = null, Action fail = null)
        {
            // The loop checks its own token on every pass, so it stops when the source it was
            // started with is cancelled, even after a newer loop has replaced the field.
            while (!cancellationToken.IsCancellationRequested)
            {
                // A new round begins only when every device of the last round has answered, failed
                // or been skipped, so rounds never overlap.
                if (SelectedMap != null && _remainingHeartbeatDeviceCount == 0) 
                {
                    bool attributeChange = false;

                    // for each device in the region map get the current state from
                    // the wifi controllers
                    _remainingHeartbeatDeviceCount = SelectedMap.MappedCapabilities.Count();

                    foreach (var ld in SelectedMap.MappedCapabilities)
                    {
                        ld.SetStateFromControllers(
                            (change =>
                             {
                                 // This accumulates over the whole round, so complete reports true
                                 // if any device changed an attribute.
                                 attributeChange |= change;

                                 // Each outcome decrements at most once and never goes below zero.
                                 // When the map is empty the count is 0 and the next pass starts a
                                 // new round.
                                 if (_remainingHeartbeatDeviceCount > 0 )
                                     _remainingHeartbeatDeviceCount--;

                                 if (_remainingHeartbeatDeviceCount == 0)
                                 {
                                    if (complete != null)
                                    {
                                        // let whoever knows we are complete with the updates
                                        complete(attributeChange);
                                    }
                                 }
                             }),
                            () => 
                            {
                                // A failure still counts toward the end of the round, but complete
                                // is not called when the last outstanding device fails.
                                if (_remainingHeartbeatDeviceCount > 0 )
                                    _remainingHeartbeatDeviceCount--;

                                if (fail != null)
                                    fail();
                            },
                            () => 
                            {
                                if (_remainingHeartbeatDeviceCount > 0)
                                    _remainingHeartbeatDeviceCount--;
                            }
                        );

                        // decrement the overall inhibit time if it is greater than 0
                        ld.DecrementHeartbeatInhibitTime();
                    }
                }

                // don't go any faster than 1 Hz for updates.
                Task.Delay(1000).Wait();
            }
        }
        #endregion
        #region File System Access
        public bool ValidateFileName(string fileName, out string message)
        {
            message = string.Empty;
            var fileService = DependencyService.Get<IFileService>();

            if (fileService != null)
            {
              return fileService.IsValidFileName(fileName, out message);
            }
			
			return false;
		}


        public IEnumerable<ImportFileVM> GetMapImportFiles()
        {
            var fileService = DependencyService.Get<IFileService>();
            // An unavailable service or a null result gives an empty array instead of null.
            return fileService?.GetRoamingFiles(".tom")?.ToArray() ?? new ImportFileVM[0];
        }

		#endregion
		#region Power Operations
		public bool PowerOff()
		{
			if (SelectedMap != null)
				PowerOff(true);

			// This returns the power flag, which stays unchanged when no map is selected.
			return _powerOn;
		}

		public bool TogglePower(bool isConnected)
		{
			if (SelectedMap != null)
			{
				if (_powerOn)
				{
					PowerOff(isConnected);
				}
				else
				{
					// Turn on All Lights
					var lightDevices = SelectedMap.MappedCapabilities.Where(mld => mld.LogicalDeviceCategoryId == (int)LogicalDeviceCategoryIds.Power).ToList();

					foreach (var mld in lightDevices)
					{
						// turn on state
						mld.Tapped(isConnected, "ON", true);
					}

					_powerOn = true;
				}
			}

			return _powerOn;
		}

		void PowerOff(bool isConnected)
		{
			var lightDevices = SelectedMap.MappedCapabilities.Where(mld => mld.LogicalDeviceCategoryId == (int)LogicalDeviceCategoryIds.Power).ToList();

			foreach (var mld in lightDevices)
			{
				// turn off state
				mld.Tapped(isConnected, "OFF", true);

				// save the on/off state of the mapped logical device if it is a lightdevice
				var presenceAttribute = mld.Attributes.FirstOrDefault(at => at.AttributeName == "Presence");
				if (presenceAttribute != null)
					presenceAttribute.RawValue = "false";
			}

			_powerOn = false;
		}


		/// <summary>
		/// The flag is rebuilt from device states: power counts as on when any signal device is in
		/// one of the lens "up" or "down" states.
		/// </summary>
		public bool DeterminePowerOnButtonState()
		{
			// poweron == true if any light is turned on.
			this._powerOn = false;

			if (SelectedMap != null)
			{
				var lightDevices = SelectedMap.MappedCapabilities
                                              .Where(mld => mld.LogicalDeviceCategoryId == (int)LogicalDeviceCategoryIds.Power).ToList();

				foreach (var mld in lightDevices)
				{
					var lightOnStates = mld.States.Where(st => st.StateName == LensType.Up.ToString() ||
																st.StateName == LensType.Down.ToString() ||
																st.StateName == LensType.UpExt.ToString() ||
																st.StateName == LensType.DownExt.ToString() ||
																st.StateName == LensType.UpCh1.ToString() ||
																st.StateName == LensType.DownCh1.ToString() ||
																st.StateName == LensType.UpCh2.ToString() ||
																st.StateName == LensType.DownCh2.ToString())
														   .Select(st => st.LogicalDeviceTypeStateId);

					// The state ids of the matching names are compared against the device's
					// current StateId, not the names themselves.
					if (lightOnStates.Contains(mld.StateId))
					{
						this._powerOn = true;
					}
				}
			}

			return this._powerOn;
		}
		#endregion

        #endregion
    }

	// Serialization types for Import and Export of data
    #region SerializationModel

    public class MappedLogicalDeviceSM
    {
        public int FeatureId { get; set; }
        public int RegionMapId { get; set; }
        public int CapabilityId { get; set; }
        public int LogicalDeviceId { get; set; }
        public Guid LogicalDeviceKey { get; set; }
        public int LogicalDeviceTypeId { get; set; }
        public double PositionX { get; set; }
        public double PositionY { get; set; }
        public double ExpansionX { get; set; }
        public double ExpansionY { get; set; }
        public double RotationDegrees { get; set; }
    }


    public class RegionMapSM
    {
        public int RegionMapId { get; set; }
        public string RegionName { get; set; }
        public IEnumerable<StaticFeatureSM> StaticFeatures { get; set; }
        public IEnumerable<MappedLogicalDeviceSM> MappedLogicalDevices { get; set; }
        public IEnumerable<FeatureConnectSM> FeatureConnects { get; set; }
    }


    public class StaticFeatureSM : FeatureM
    {
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        public double ZValue { get; set; }
        public string Text { get; set; }
        public StaticFeatureType StaticFeatureType { get; set; }
    }

    #endregion
}
