/*
 * Serves device, map and controller data by delegating to an IRepository resolved through
 * Xamarin.Forms DependencyService, and builds richer view models and save models around it. Most
 * members pass straight through; a few, such as GetRegionMap and GetLogicalDeviceConfig, join
 * several repository queries into one object graph. The save methods export controllers, logical
 * devices and maps as SM objects and import them again. Imports match controllers by MAC address,
 * devices by name and maps by region name, and give new rows ids above the current maxima. The
 * controller id dictionary from UpdateControllers or LookupMappedControllers is what
 * UpdateLogicalDevices uses to point imported control mappings at local controllers.
 */
using Contract.Enum;
using Contract.Interface;
using Contract.Model;
using Contract.Model.Settings;
using Contract.ViewModel.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Repository
{
    public class TowerRepository : ITowerRepository
    {
        /// <summary>
        /// The single backing store: every query and write in this class ends up here, and it is
        /// assigned only in the constructor.
        /// </summary>
        IRepository _repository;

        /// <summary>
        /// The IRepository is resolved when this object is constructed, so an implementation must
        /// already be registered with DependencyService by then.
        /// </summary>
        public TowerRepository()
        {
            _repository = DependencyService.Get<IRepository>();
        }

        #region Public Methods and CTors
        #region RegionMap methods

        public IEnumerable<RegionMapM> GetRegionMapSummaries()
        {
            return _repository.GetRegionMapSummaries();
        }

        /// <summary>
        /// Each device's Attributes are replaced with the typed attribute view models from
        /// GetLogicalDeviceAttributes, which costs one attribute query per device.
        /// </summary>
        public IEnumerable<LogicalDeviceVM> GetLogicalDevices()
        {
            var logicalDevices = _repository.GetLogicalDevices();
            foreach(var logicalDevice in logicalDevices)
            {
                logicalDevice.Attributes = GetLogicalDeviceAttributes(logicalDevice.LogicalDeviceId).ToList();
            }
            return logicalDevices;
        }

        /// <summary>
        /// Turns one device's stored attributes into typed view models, choosing the subclass by
        /// AttributeType: a Bool row becomes a LogicalDeviceBooleanAttributeVM and an Integer row a
        /// LogicalDeviceIntegerAttributeVM, both stamped with the logicalDeviceId argument. The
        /// projection is deferred, so the callers in this class call ToList to build the objects
        /// once.
        /// </summary>
        public IEnumerable<LogicalDeviceAttributeVM> GetLogicalDeviceAttributes(int logicalDeviceId)
        {
            var ldAttrs = _repository.GetLogicalDeviceAttributes(logicalDeviceId);
            // Both type arguments are given because the lambda returns two sibling subclasses and
            // null, from which C# cannot infer a common type; naming the base type makes every
            // branch fit.
            return ldAttrs.Select<LogicalDeviceAttributeVM, LogicalDeviceAttributeVM>(lda => {
                switch (lda.AttributeType) {
                    case LogicalDeviceAttributeType.Bool:
                        return new LogicalDeviceBooleanAttributeVM {
                            AttributeType = LogicalDeviceAttributeType.Bool,
                            RawValue = lda.RawValue,
                            LogicalDeviceId = logicalDeviceId,
                            LogicalDeviceTypeAttributeId = lda.LogicalDeviceTypeAttributeId,
                            AttributeName = lda.AttributeName
                        };
                    case LogicalDeviceAttributeType.Integer:
                        return new LogicalDeviceIntegerAttributeVM {
                            AttributeType = LogicalDeviceAttributeType.Integer,
                            RawValue = lda.RawValue,
                            LogicalDeviceId = logicalDeviceId,
                            LogicalDeviceTypeAttributeId = lda.LogicalDeviceTypeAttributeId,
                            AttributeName = lda.AttributeName
                        };
                }
                // Any other attribute type yields a null element, so a list built from this
                // sequence can contain nulls.
                return null;
            });
        }

        /// <summary>
        /// Assembles a full map view model: summary, tracks, mapped devices and feature connects.
        /// Each mapped device also gets typed attributes, its controls with their capability
        /// attribute mappings, and its type's states with their attribute values, connects and
        /// transitions. The query count grows with the data: 3 devices, each with 2 controls and 4
        /// states, cost 3 × (3 + 2 + 4 × 3) = 51 calls after the first four.
        /// </summary>
        public RegionMapVM GetRegionMap(int mapId)
        {
            var regionSummary = _repository.GetRegionMapSummary(mapId);
            var tracks = _repository.GetRegionMapTracks(mapId);
            var mappedLogicalDevices = _repository.GetRegionMapCapabilities(mapId);
            var featureConnects = _repository.GetFeatureConnects(mapId);

            foreach(var mld in mappedLogicalDevices)
            {
                // Every mapped device is set to StateId 1, overwriting whatever value the
                // repository returned, before its states are loaded.
                mld.StateId = 1;
            }

            foreach(var mld in mappedLogicalDevices)
            {
                // Attributes come through GetLogicalDeviceAttributes, so they are the typed
                // subclasses rather than the raw rows.
                mld.Attributes = GetLogicalDeviceAttributes(mld.LogicalDeviceId).ToList();
                mld.Controls = _repository.GetMappedLogicalDeviceControls(mld.LogicalDeviceId).ToList();
                foreach (var ldc in mld.Controls)
                {
                    ldc.CapabilityAttributeMappings = _repository.GetCapabilityAttributeMappings(ldc.LogicalDeviceTypeControlId).ToList();
                }
                mld.States = _repository.GetLogicalDeviceTypeStates(mld.LogicalDeviceTypeId).ToList();
                foreach (var ldstate in mld.States)
                {
                    // State data is keyed by device type and state id, so devices that share a
                    // type run the same three queries again for each of their states.
                    ldstate.AttributeValues = _repository.GetLogicalDeviceTypeStateAttributeValues(ldstate.LogicalDeviceTypeId, ldstate.LogicalDeviceTypeStateId);
                    ldstate.Connects = _repository.GetLogicalDeviceTypeStateConnects(ldstate.LogicalDeviceTypeId, ldstate.LogicalDeviceTypeStateId);
                    ldstate.Transitions = _repository.GetLogicalDeviceTypeStateTransitions(ldstate.LogicalDeviceTypeId, ldstate.LogicalDeviceTypeStateId);
                }
            }

            var rmvm = new RegionMapVM {
                RegionMapId = mapId,
                RegionName = regionSummary.RegionName,
                Tracks = tracks.ToList(),
                MappedCapabilities = mappedLogicalDevices.ToList(),
                Connects = featureConnects.ToList()
            };
            // ParentMap can only be set once the map view model exists; it gives each device a
            // back reference to the map that holds it.
            foreach (var mld in mappedLogicalDevices)
            {
                mld.ParentMap = rmvm;
            }
            return rmvm;
        }

        /// <summary>
        /// Track edits are saved as static features of the given map.
        /// </summary>
        public void UpdateTracks(IEnumerable<StaticFeatureM> tracks, int regionMapId)
        {
            _repository.UpdateStaticFeatures(tracks, regionMapId);
        }
        
        public void UpdateMappedLogicalDevices(IEnumerable<MappedLogicalDeviceVM> logicalDevices, int regionMapId)
        {
            _repository.UpdateMappedLogicalDevices(logicalDevices, regionMapId);
        }

        #endregion
        #region Configure Methods
        /// <summary>
        /// The highest stored controller id; UpdateControllers numbers new controllers from one
        /// above it, and GetMaxCapabilityId plays the same role for capabilities.
        /// </summary>
        public int GetMaxControllerId()
        {
            return _repository.GetMaxControllerId();
        }

        public int GetMaxCapabilityId()
        {
            return _repository.GetMaxCapabilityId();
        }

        public IEnumerable<CapabilityTypeM> GetCapabilityTypes()
        {
            return _repository.GetCapabilityTypes();
        }

        public IEnumerable<ControllerM> GetControllers()
        {
            return _repository.GetControllers();
        }

        public IEnumerable<ControllerM> GetControllers(int controllerNetId)
        {
            return _repository.GetControllers(controllerNetId);
        }

        public void CreateControllers(IEnumerable<ControllerM> controllers)
        {
            _repository.CreateControllers(controllers);
        }

        /// <summary>
        /// Two overloads accept either save models from an import or plain models; both hand the
        /// sequence to the repository unchanged.
        /// </summary>
        public void CreateCapabilities(IEnumerable<CapabilitySM> capabilities)
        {
            _repository.CreateCapabilities(capabilities);
        }

        public void CreateCapabilities(IEnumerable<CapabilityM> capabilities)
        {
            _repository.CreateCapabilities(capabilities);
        }

        /// <summary>
        /// Returns a controller's capabilities with Tunings filled from the tuning definitions of
        /// each capability's type. Each definition becomes a new CapabilityTuningVM with empty
        /// current and new values, so an editor starts with nothing entered. Capabilities of the
        /// same type get separate tuning objects, at one tuning query per capability.
        /// </summary>
        public IEnumerable<CapabilityVM> GetCapabilities(int controllerId)
        {
            var capabilities = _repository.GetCapabilities(controllerId);
            foreach (var cb in capabilities)
                cb.Tunings = _repository.GetCapabilityTypeTunings(cb.CapabilityTypeId).Select(tu =>
                    new CapabilityTuningVM {
                        CapabilityTypeTuningId = tu.CapabilityTypeTuningId,
                        CapabilityTypeId = tu.CapabilityTypeId,
                        DisplayName = tu.DisplayName,
                        TuningValueType = tu.TuningValueType,
                        MaxCharacters = tu.MaxCharacters,
                        MinimumIntValue = tu.MinimumIntValue,
                        MaximumIntValue = tu.MaximumIntValue,
                        Command = tu.Command,
                        CurrentValue = string.Empty,
                        NewValue = string.Empty
                    }).ToArray();
            return capabilities;
        }

        /// <summary>
        /// Builds the configure model for one logical device: its config row, typed attributes and
        /// controls. For each control config it then loads the capability attribute mappings and
        /// the capabilities it may be bound to, with controllerNetId and showAllCapabilities passed
        /// on to the repository's filter. Last come the type's states with their attribute values
        /// and transitions; unlike GetRegionMap, state connects are not loaded here.
        /// </summary>
        public LogicalDeviceConfigureVM GetLogicalDeviceConfig(int selectedLogicalDeviceId, int controllerNetId, bool showAllCapabilities)
        {
            var ldcvm = _repository.GetLogicalDeviceConfig(selectedLogicalDeviceId);
            ldcvm.Attributes = GetLogicalDeviceAttributes(selectedLogicalDeviceId).ToList();
            ldcvm.Controls = _repository.GetLogicalDeviceControls(selectedLogicalDeviceId);
            foreach (var ldcc in ldcvm.ControlConfigs)
            {
                ldcc.CapabilityAttributeMappings = _repository.GetCapabilityAttributeMappings(ldcc.LogicalDeviceTypeControlId).ToList();
                ldcc.AvailableControllers = _repository.GetAvailableCapabilities(selectedLogicalDeviceId, ldcc.LogicalDeviceTypeControlId, controllerNetId, showAllCapabilities);
            }
            ldcvm.States = _repository.GetLogicalDeviceTypeStates(ldcvm.LogicalDeviceTypeId).ToList();
            foreach (var ldstate in ldcvm.States)
            {
                ldstate.AttributeValues = _repository.GetLogicalDeviceTypeStateAttributeValues(ldstate.LogicalDeviceTypeId, ldstate.LogicalDeviceTypeStateId);
                ldstate.Transitions = _repository.GetLogicalDeviceTypeStateTransitions(ldcvm.LogicalDeviceTypeId, ldstate.LogicalDeviceTypeStateId);
            }

            return ldcvm;
        }

        public void UpdateSelectedLogicalDevice(LogicalDeviceConfigureVM selectedLogicalDevice)
        {
            _repository.UpdateLogicalDevice(selectedLogicalDevice);
        }

        public IEnumerable<CapabilityTypeAttributeM> GetCapabilityTypeAttributes()
        {
            return _repository.GetCapabilityTypeAttributes();
        }
        #endregion

        #region SetupData methods

        /// <summary>
        /// The setup-data members below read or bulk-insert type definitions as given, with no id
        /// allocation or matching done in this class.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeM> GetLogicalDeviceTypes()
        {
            return _repository.GetLogicalDeviceTypes();
        }
        public IEnumerable<LogicalDeviceTypeControlM> GetLogicalDeviceTypeControls()
        {
            return _repository.GetLogicalDeviceTypeControls();
        }
        public IEnumerable<LogicalDeviceTypeControlAttributeM> GetLogicalDeviceTypeControlAttributes()
        {
            return _repository.GetLogicalDeviceTypeControlAttributes();
        }
        public IEnumerable<LogicalDeviceTypeControlCapabilityM> GetLogicalDeviceTypeControlCapabilities()
        {
            return _repository.GetLogicalDeviceTypeControlCapabilities();
        }
        public IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes()
        {
            return _repository.GetLogicalDeviceTypeAttributes();
        }
        public IEnumerable<LogicalDeviceTypeStateM> GetLogicalDeviceTypeStates()
        {
            return _repository.GetLogicalDeviceTypeStates();
        }
        public void CreateCapabilityTypes(IEnumerable<CapabilityTypeM> capabilitiesTypes)
        {
            _repository.CreateCapabilityTypes(capabilitiesTypes);
        }
        public void CreateCapabilityTypeAttributes(IEnumerable<CapabilityTypeAttributeM> capabilityTypeAttributes)
        {
            _repository.CreateCapabilityTypeAttributes(capabilityTypeAttributes);
        }

        public void CreateLogicalDeviceTypes(IEnumerable<LogicalDeviceTypeM> logicalDeviceTypes)
        {
            _repository.CreateLogicalDeviceTypes(logicalDeviceTypes);
        }
        public void CreateLogicalDeviceTypeControls(IEnumerable<LogicalDeviceTypeControlM> logicalDeviceTypeControls)
        {
            _repository.CreateLogicalDeviceTypeControls(logicalDeviceTypeControls);

        }
        public void CreateLogicalDeviceTypeControlAttributes(IEnumerable<LogicalDeviceTypeControlAttributeM> logicalDeviceTypeControlAttributes)
        {
            _repository.CreateLogicalDeviceTypeControlAttributes(logicalDeviceTypeControlAttributes);
        }
        public void CreateLogicalDeviceTypeControlCapabilities(IEnumerable<LogicalDeviceTypeControlCapabilityM> logicalDeviceTypeControlCapabilities)
        {
            _repository.CreateLogicalDeviceTypeControlCapabilities(logicalDeviceTypeControlCapabilities);
        }
        public void CreateLogicalDeviceTypeAttributes(IEnumerable<LogicalDeviceTypeAttributeM> logicalDeviceTypeAttributes)
        {
            _repository.CreateLogicalDeviceTypeAttributes(logicalDeviceTypeAttributes);
        }
        public void CreateLogicalDeviceTypeStates(IEnumerable<LogicalDeviceTypeStateM> logicalDeviceTypeStates)
        {
            _repository.CreateLogicalDeviceTypeStates(logicalDeviceTypeStates);
        }
        public void CreateLogicalDeviceTypeStateTransitions(IEnumerable<LogicalDeviceTypeStateTransitionM> logicalDeviceTypeStateTransitions)
        {
            _repository.CreateLogicalDeviceTypeStateTransitions(logicalDeviceTypeStateTransitions);
        }
        public void CreateLogicalDeviceTypeStateAttributeValues(IEnumerable<LogicalDeviceTypeStateAttributeValueM> logicalDeviceTypeStateAttributeValues)
        {
            _repository.CreateLogicalDeviceTypeStateAttributeValues(logicalDeviceTypeStateAttributeValues);
        }
        public void CreateRegionMap(RegionMapM newRegionMap)
        {
            _repository.CreateRegionMap(newRegionMap);
        }
        public void CreateLogicalDevice(LogicalDeviceM logicalDeviceM)
        {
            _repository.CreateLogicalDevice(logicalDeviceM);
        }
        public IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes(int logicalDeviceTypeId)
        {
            return _repository.GetLogicalDeviceTypeAttributes(logicalDeviceTypeId);
        }
        public void CreateLogicalDeviceAttribute(LogicalDeviceAttributeM logicalDeviceAttribute)
        {
            _repository.CreateLogicalDeviceAttribute(logicalDeviceAttribute);
        }
        #endregion
        #region Save Methods

        /// <summary>
        /// Exports every controller with its capabilities as save models, copying what an import
        /// needs: MacAddress to match controllers and ControllerNetName to find the net by name.
        /// Both levels are materialized with ToArray, so the result holds new objects built once.
        /// The tunings that GetCapabilities builds are dropped.
        /// </summary>
        public IEnumerable<ControllerSM> GetControllerSMs()
        {
            ControllerSM[] controllers = GetControllers().Select(ct => new ControllerSM {
                ControllerId = ct.ControllerId,
                DisplayName = ct.DisplayName,
                Product = ct.Product,
                MacAddress = ct.MacAddress,
                IPAddress = ct.IPAddress,
                SSid = ct.SSid,
                ControllerNetName = ct.ControllerNetName,
                Capabilities = GetCapabilities(ct.ControllerId).Select(cb => new CapabilitySM {
                    CapabilityId = cb.CapabilityId,
                    ControllerId = cb.ControllerId,
                    ControllerChannel = cb.ControllerChannel,
                    CapabilityTypeId = cb.CapabilityTypeId
                }).ToArray()
            }).ToArray();
            return controllers;
        }
        
        /// <summary>
        /// Imports controllers and returns a map from each imported ControllerId to the local id it
        /// now has. A controller whose MacAddress is not stored is created with a fresh id; one
        /// whose MacAddress is known leaves the local record unchanged and is only added to the
        /// map. Example: with a local maximum of 5, importing id 1 with an unknown MAC and id 2
        /// with the MAC of local controller 3 gives {1: 6, 2: 3} and creates one controller with id
        /// 6. Two imported controllers with the same ControllerId make Dictionary.Add throw.
        /// </summary>
        public Dictionary<int,int> UpdateControllers(IEnumerable<ControllerSM> controllers)
        {
            var controllerIdDictionary = new Dictionary<int, int>();
            var nextControllerId = GetMaxControllerId() + 1;
            var existingControllers = GetControllers();
            var existingControllerMacAddresses = existingControllers.Select(ct => ct.MacAddress);
            // ToArray runs this Select at once and only once. The lambda adds to the dictionary
            // and consumes ids, so a second enumeration would throw on the duplicate key and skip
            // ids.
            var newControllers = controllers.Where(ct => !existingControllerMacAddresses.Contains(ct.MacAddress))
                                                 .Select(ct =>
                                                 {
                                                     controllerIdDictionary.Add(ct.ControllerId, nextControllerId);
                                                     ct.ControllerId = nextControllerId++;
                                                     return ct;
                                                 }).ToArray();
            // These records are not written; this pass only records which local id each imported
            // id corresponds to.
            var existingControllerRecords = controllers.Where(ct => existingControllerMacAddresses.Contains(ct.MacAddress))
                                                      .Select(ct =>
                                                      {
                                                          // The Where above ensures a stored controller with
                                                          // this MAC exists, so FirstOrDefault returns it and
                                                          // its ControllerId is the local id.
                                                          var existingControllerId = existingControllers.FirstOrDefault(ec => ec.MacAddress == ct.MacAddress)
                                                                                                        .ControllerId;
                                                          controllerIdDictionary.Add(ct.ControllerId, existingControllerId);
                                                          return ct;

                                                      }).ToArray();
            var controllerNets = _repository.GetControllerNets();
            // The net is matched by display name; a name with no matching net gives
            // ControllerNetId 0.
            var controllersM = newControllers.Select(ct => new ControllerM
            {
                ControllerId = ct.ControllerId,
                DisplayName = ct.DisplayName,
                Product = ct.Product,
                IPAddress = ct.IPAddress,
                MacAddress = ct.MacAddress,
                SSid = ct.SSid,
                APSSID = ct.APSSID,
                ControllerNetId = controllerNets.FirstOrDefault(cn => cn.DisplayName == ct.ControllerNetName)?.ControllerNetId ?? 0
            });
            CreateControllers(controllersM);
            // This counter is read after the new controllers are created and is shared across all
            // of them, so capability ids keep rising from one controller to the next. With a
            // maximum of 10 and two new controllers of 2 and 3 capabilities, they get 11–12 and
            // 13–15 as CreateCapabilities enumerates each sequence. Each capability is also
            // pointed at its controller's new id. Capabilities of controllers that were already
            // stored are not imported.
            var nextCapabilityId = GetMaxCapabilityId() + 1;
            foreach (var controller in newControllers)
            {
                var capabilities = controller.Capabilities.Select(cb => { 
                    cb.CapabilityId = nextCapabilityId++; 
                    cb.ControllerId = controller.ControllerId;
                    return cb; 
                });
                CreateCapabilities(capabilities);
            }

            return controllerIdDictionary;
        }
        /// <summary>
        /// Unlike GetLogicalDevices, attributes here are the raw repository rows, not the typed
        /// subclasses; ToArray runs the projection once, so each device keeps its assignment.
        /// </summary>
        public IEnumerable<LogicalDeviceVM> GetLogicalDeviceVMs()
        {
            var logicalDevices = _repository.GetLogicalDevices().Select(ld =>
            {
                ld.Attributes = _repository.GetLogicalDeviceAttributes(ld.LogicalDeviceId);
                return ld;
            });
            return logicalDevices.ToArray();
        }
        /// <summary>
        /// Exports every logical device as a save model with its attributes and control mappings.
        /// Each mapping keeps the controller MAC address so an import can find the controller again
        /// by MAC. The per-device projections are deferred: nothing is queried for a device until
        /// it is enumerated, and each enumeration queries again and builds new objects.
        /// </summary>
        public IEnumerable<LogicalDeviceSM> GetLogicalDeviceSMs()
        {
            var logicalDevices = _repository.GetLogicalDevices().Select(ld=>new LogicalDeviceSM
            {
                LogicalDeviceId=ld.LogicalDeviceId,
                LogicalDeviceTypeId=ld.LogicalDeviceTypeId,
                LogicalDeviceName=ld.LogicalDeviceName,
                LogicalDeviceKey=ld.LogicalDeviceKey,
                Attributes=_repository.GetLogicalDeviceAttributes(ld.LogicalDeviceId).Select(lda=> new LogicalDeviceAttributeSM
                {
                    LogicalDeviceId=lda.LogicalDeviceId,
                    LogicalDeviceTypeAttributeId=lda.LogicalDeviceTypeAttributeId,
                    AttributeType=lda.AttributeType,
                    RawValue=lda.RawValue
                }),
                ControlMappings=_repository.GetLogicalDeviceControls(ld.LogicalDeviceId).Select(ldc=>new LogicalDeviceControlMappingSM
                {
                    LogicalDeviceId=ldc.LogicalDeviceId,
                    LogicalDeviceTypeControlId=ldc.LogicalDeviceTypeControlId,
                    ControllerId=ldc.ControllerId,
                    ControllerMACAddress=ldc.MacAddress,
                    Channel=ldc.Channel
                })
            });
            return logicalDevices;
        }

        /// <summary>
        /// Imports logical devices, matching them to stored ones by LogicalDeviceName. New names
        /// get ids from one above the stored maximum and are created with their attributes and with
        /// those control mappings whose controller appears in controllerDictionary. Known names
        /// take the stored device's id and have the device, attributes and mappings updated.
        /// Example: with a stored maximum of 7, a new name and a name stored as id 3 end up with
        /// ids 8 and 3.
        /// </summary>
        public void UpdateLogicalDevices(IEnumerable<LogicalDeviceSM> logicalDevices, Dictionary<int, int> controllerDictionary)
        {
            var nextLogicalDeviceId = _repository.GetMaxLogicalDeviceId() + 1;
            var existingLogicalDevices = GetLogicalDeviceSMs();
            var existingLogicalDeviceNames = existingLogicalDevices.Select(ld => ld.LogicalDeviceName);
            // ToArray fixes the ids once; the Select overwrites each imported object's
            // LogicalDeviceId and advances the counter, so enumerating it again would renumber.
            var newLogicalDeviceSMs = logicalDevices.Where(ld => !existingLogicalDeviceNames.Contains(ld.LogicalDeviceName))
                                                    .Select(ld =>
                                                    {
                                                                ld.LogicalDeviceId = nextLogicalDeviceId++;
                                                                return ld;
                                                     }).ToArray();
            _repository.CreateLogicalDevices(newLogicalDeviceSMs);
            foreach(var logicalDevice in newLogicalDeviceSMs)
            {
                // Attributes are relabelled with the new device id, replacing the exported id,
                // before they are inserted.
                _repository.CreateLogicalDeviceAttributes(logicalDevice.Attributes.Select(lda => {
                    lda.LogicalDeviceId = logicalDevice.LogicalDeviceId;
                    return lda;
                }).ToArray());
                // Only mappings to a known controller are created, with the imported controller id
                // swapped for the local one. With {1: 6}, a mapping to controller 1 is stored
                // against 6, while a mapping to controller 4 or with no controller is dropped.
                var ldcms = logicalDevice.ControlMappings.Where(ldcm => ldcm.ControllerId.HasValue && controllerDictionary.ContainsKey(ldcm.ControllerId.Value))
                                         .Select(ldcm => {
                                             ldcm.LogicalDeviceId = logicalDevice.LogicalDeviceId;
                                             ldcm.ControllerId = controllerDictionary[ldcm.ControllerId.Value];
                                             return ldcm;
                                         }).ToArray();
                _repository.CreateLogicalDeviceControlMappings(ldcms);
            }
            var existingLogicalDeviceSMs = logicalDevices.Where(ld => existingLogicalDeviceNames.Contains(ld.LogicalDeviceName)).ToArray();
            foreach(var logicalDevice in existingLogicalDeviceSMs)
            {
                var existingLogicalDevice = existingLogicalDevices.First(eld => eld.LogicalDeviceName == logicalDevice.LogicalDeviceName);
                // The stored id replaces the exported one, so the three updates below target the
                // local row, and the attributes and mappings are relabelled as the repository
                // enumerates them.
                logicalDevice.LogicalDeviceId = existingLogicalDevice.LogicalDeviceId;
                _repository.UpdateLogicalDevice(logicalDevice);
                _repository.UpdateLogicalDeviceAttributes(logicalDevice.Attributes.Select(lda=> {
                    lda.LogicalDeviceId = existingLogicalDevice.LogicalDeviceId;
                    return lda;
                }));
                _repository.UpdateLogicalDeviceControlMappings(logicalDevice.ControlMappings.Select(ldcm => {
                    ldcm.LogicalDeviceId = existingLogicalDevice.LogicalDeviceId;
                    // As for a new device, the imported controller id becomes the local one; a
                    // controller not imported or found leaves the control unmapped.
                    ldcm.ControllerId = ldcm.ControllerId.HasValue && controllerDictionary.ContainsKey(ldcm.ControllerId.Value) ? controllerDictionary[ldcm.ControllerId.Value] : (int?)null;
                    return ldcm;
                }));
            }
        }

        /// <summary>
        /// Exports one map with its static features, mapped devices and feature connects as arrays
        /// of save models. Mapped devices keep LogicalDeviceKey so UpdateMap can find the local
        /// device, whose id may differ. Connects keep the exported feature ids, which UpdateMap
        /// renumbers.
        /// </summary>
        public RegionMapSM GetRegionMapSM(int regionMapId)
        {
            var regionMap = _repository.GetRegionMapM(regionMapId);
            var map = new RegionMapSM
            {
                RegionMapId = regionMap.RegionMapId,
                RegionName = regionMap.RegionName,
                StaticFeatures = _repository.GetRegionMapTracks(regionMap.RegionMapId).Select(sf => new StaticFeatureSM
                {
                    FeatureId = sf.FeatureId,
                    RegionMapId = sf.RegionMapId,
                    StartX = sf.StartX,
                    StartY = sf.StartY,
                    EndX = sf.EndX,
                    EndY = sf.EndY,
                    ZValue = sf.ZValue,
                    StaticFeatureType = sf.StaticFeatureType,
                    Text = sf.Text
                }).ToArray(),
                MappedLogicalDevices = _repository.GetRegionMapCapabilities(regionMap.RegionMapId).Select(mld => new MappedLogicalDeviceSM
                {
                    FeatureId = mld.FeatureId,
                    RegionMapId = mld.RegionMapId,
                    CapabilityId = mld.CapabilityId,
                    LogicalDeviceId = mld.LogicalDeviceId,
                    LogicalDeviceKey = mld.LogicalDeviceKey,
                    LogicalDeviceTypeId = mld.LogicalDeviceTypeId,
                    PositionX = mld.PositionX,
                    PositionY = mld.PositionY,
                    ExpansionX = mld.ExpansionX,
                    ExpansionY = mld.ExpansionY,
                    RotationDegrees = mld.RotationDegrees
                }).ToArray(),
                FeatureConnects = _repository.GetFeatureConnects(regionMapId).Select(fc => new FeatureConnectSM
                {
                    RegionMapId = fc.RegionMapId,
                    SourceFeatureId = fc.SourceFeatureId,
                    DestFeatureId = fc.DestFeatureId,
                    SourceLogicalDeviceTypeAttachmentId = fc.SourceLogicalDeviceTypeAttachmentId,
                    DestLogicalDeviceTypeAttachmentId = fc.DestLogicalDeviceTypeAttachmentId,
                }).ToArray()

            };
            return map;
        }

        /// <summary>
        /// Imports a map only if no stored map has the same RegionName, returning the new map id,
        /// or -1 with nothing written when the name exists. Features are renumbered consecutively
        /// from lastFeatureId + 1, mapped devices first and static features after.
        /// featureIdDictionary maps each exported feature id to its new one so that the connects
        /// can be rewritten.
        /// </summary>
        public int UpdateMap(RegionMapSM map, int lastFeatureId)
        {
            var featureIdDictionary = new Dictionary<int,int>();

            var existingMap = _repository.GetRegionMapM(map.RegionName);
            if (existingMap == null)
            {
                // Map ids come from the stored maximum, but feature ids come from the caller's
                // lastFeatureId, which this method takes as the highest id in use without checking
                // it.
                var nextMapId = _repository.GetMaxRegionMapId() + 1;
                var nextFeatureId = lastFeatureId + 1;
                map.RegionMapId = nextMapId;
                // The map row is created with its new id before any feature is stored under that
                // id.
                _repository.CreateRegionMapSM(map);

                if (map.MappedLogicalDevices != null)
                {
                    foreach (var mld in map.MappedLogicalDevices)
                    {
                        // Devices and static features share one id space in this dictionary, so
                        // two exported features with the same id make Add throw.
                        featureIdDictionary.Add(mld.FeatureId, nextFeatureId);
                        mld.FeatureId = nextFeatureId;
                        mld.RegionMapId = map.RegionMapId;
                        // Devices are resolved by LogicalDeviceKey rather than by id, because
                        // local device ids differ from the exported ones. A device whose key is
                        // unknown is not stored, but its id is still used up, so no other feature
                        // takes the connects that name it.
                        var logicalDevice = _repository.GetLogicalDeviceByKey(mld.LogicalDeviceKey);
                        if (logicalDevice != null)
                        {
                            mld.LogicalDeviceId = logicalDevice.LogicalDeviceId;
                            _repository.CreateMappedLogicalDevice(mld);
                        }
                        nextFeatureId++;
                    }
                }
                // Example: with lastFeatureId 20, devices with exported ids 1 and 2 and a static
                // feature with id 5 get 21, 22 and 23.
                if (map.StaticFeatures != null)
                {
                    foreach (var sf in map.StaticFeatures)
                    {
                        featureIdDictionary.Add(sf.FeatureId, nextFeatureId);
                        sf.FeatureId = nextFeatureId;
                        sf.RegionMapId = map.RegionMapId;
                        _repository.CreateStaticFeature(sf);
                        nextFeatureId++;
                    }
                }
                // Connects are rewritten only after both loops, once the dictionary holds every
                // feature; in the example above, a connect from 1 to 5 becomes 21 to 23. An
                // endpoint missing from the dictionary makes the indexer throw
                // KeyNotFoundException after the map and its features are already stored.
                if (map.FeatureConnects != null)
                {
                    foreach (var fc in map.FeatureConnects)
                    {
                        fc.RegionMapId = map.RegionMapId;
                        fc.SourceFeatureId = featureIdDictionary[fc.SourceFeatureId];
                        fc.DestFeatureId = featureIdDictionary[fc.DestFeatureId];
                        _repository.CreateFeatureConnect(fc);
                    }
                }

                return nextMapId;
            }
            return -1;
        }

        public void DeleteRegionMap(int regionMapId)
        {
            _repository.DeleteRegionMap(regionMapId);
        }

        /// <summary>
        /// Returns the highest stored feature id; UpdateMap's numbering starts one above whatever
        /// lastFeatureId it is given.
        /// </summary>
        public int GetMaxFeatureId()
        {
            return _repository.GetMaxFeatureId();
        }

        public void CreateLogicalDeviceTypeAttachmentValues(LogicalDeviceTypeAttachmentM[] standardLogicalDeviceTypeAttachmentValues)
        {
            _repository.CreateLogicalDeviceTypeAttachmentValues(standardLogicalDeviceTypeAttachmentValues);
        }

        public void CreateLogicalDeviceTypeStateConnectValues(LogicalDeviceTypeStateConnectM[] standardLogicalDeviceTypeStateConnectValues)
        {
            _repository.CreateLogicalDeviceTypeStateConnectValues(standardLogicalDeviceTypeStateConnectValues);
        }
        #endregion

        public void UpdateFeatureConnects(IEnumerable<FeatureConnectM> featureConnects, int regionMapId)
        {
            _repository.UpdateFeatureConnects(featureConnects, regionMapId);
        }

        #region Settings Methods
        public IEnumerable<ControllerNetM> GetControllerNets()
        {
            return _repository.GetControllerNets();
        }

        public void InsertNewLocoControllerNets(IEnumerable<ControllerNetM> controllerNets)
        {
            _repository.InsertNewLocoControllerNets(controllerNets);
        }

        public IEnumerable<SettingM> GetSettings()
        {
            return _repository.GetSettings();
        }

        public void CreateCapabilityTypeTunings(IEnumerable<CapabilityTypeTuningM> capabilityTypeTunings)
        {
            _repository.CreateCapabilityTypeTunings(capabilityTypeTunings);
        }

        public IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings()
        {
            return _repository.GetCapabilityTypeTunings();
        }

        public void UpdateControllersM(List<ControllerM> scannedControllers)
        {
            _repository.UpdateControllersM(scannedControllers);
        }

        public void UpdateSettings(IEnumerable<SettingM> settings)
        {
            _repository.UpdateSettings(settings);
        }
        public void DeleteControllerNet(int controllerNetId)
        {
            _repository.DeleteControllerNet(controllerNetId);
        }
        #endregion
        /// <summary>
        /// Deletions and clears pass straight to the repository; nothing in this class removes
        /// related rows alongside them.
        /// </summary>
        public void DeleteLogicalDevice(int logicalDeviceId)
        {
            _repository.DeleteLogicalDevice(logicalDeviceId);
        }

        public void ClearLogicalDevices()
        {
            _repository.ClearLogicalDevices();
        }

        public void UpdateControllerNets(IEnumerable<ControllerNetM> controllerNets)
        {
            _repository.UpdateControllerNets(controllerNets);
        }

        public void UpdateRegionMap(RegionMapVM selectedMap)
        {
            _repository.UpdateRegionMap(selectedMap);
        }

        public void DeleteController(int controllerId)
        {
            _repository.DeleteController(controllerId);
        }

        public void ClearControllers()
        {
            _repository.ClearControllers();
        }

        /// <summary>
        /// Builds the same kind of imported-to-local controller id map as UpdateControllers but
        /// creates nothing: each control mapping's controller is looked up among stored controllers
        /// by MAC address. Example: a mapping to imported controller 2 whose MAC is stored as local
        /// 3, plus a mapping to controller 4 with an unknown MAC, gives {2: 3}.
        /// UpdateLogicalDevices then drops or unmaps the mappings to 4.
        /// </summary>
        public Dictionary<int, int> LookupMappedControllers(IEnumerable<LogicalDeviceSM> logicalDevices)
        {
            var controllerIdDictionary = new Dictionary<int, int>();

            var controllers = GetControllers().ToArray();
            var mappings = logicalDevices.SelectMany(ld => ld.ControlMappings.Select(ldcm => new { ControllerId = ldcm.ControllerId, ControllerMACAddress = ldcm.ControllerMACAddress } ));
            foreach(var mapping in mappings)
            {
                var controller = controllers.FirstOrDefault(ct => ct.MacAddress == mapping.ControllerMACAddress);
                // The first mapping for an imported id wins, so later mappings to the same
                // controller are skipped. ControllerId.Value is read only when a stored controller
                // matched, and it throws if that mapping has no controller id.
                if (controller != null && !controllerIdDictionary.ContainsKey(mapping.ControllerId.Value))
                    controllerIdDictionary.Add(mapping.ControllerId.Value, controller.ControllerId);
            }
            return controllerIdDictionary;
        }

        /// <summary>
        /// The stored installation version is read and written straight through the repository; the
        /// read can return null.
        /// </summary>
        public int? GetInstallationVersion()
        {
            return _repository.GetInstallVersion();
        }

        public void UpdateInstallationVersion(int currentDBVersion)
        {
            _repository.UpdateInstallationVersion(currentDBVersion);
        }

        public void UpdateControllerName(int controllerId, string displayName)
        {
            _repository.UpdateControllerName(controllerId, displayName);
        }
        #endregion
    }
}
