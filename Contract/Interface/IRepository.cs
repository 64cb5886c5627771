/*
 * Declares the storage contract for region maps with their static features and feature connects,
 * controllers and controller nets, capabilities, logical devices, the logical device type
 * catalogue, settings and the install version. Reads return IEnumerable sequences or single
 * models, and writes return void. Most calls take an int id to select what they read or write, and
 * a few take a Guid key or a region name instead. Several entities come in M, SM and VM forms, and
 * overloads let one operation accept more than one form.
 */
using Contract.Json;
using Contract.Model;
using Contract.Model.Settings;
using System;
using System.Collections.Generic;


namespace Contract.Interface
{
    public interface IRepository
    {
        /// <summary>
        /// Both summary reads return RegionMapM, the same type GetRegionMapM returns, one for all
        /// maps and one for a single map id.
        /// </summary>
        IEnumerable<RegionMapM> GetRegionMapSummaries();
        RegionMapM GetRegionMapSummary(int regionMapId);
        /// <summary>
        /// Yields StaticFeatureM, the type UpdateStaticFeatures takes back, so a read, edit and
        /// write round trip needs no conversion.
        /// </summary>
        IEnumerable<StaticFeatureM> GetRegionMapTracks(int regionMapId);
        /// <summary>
        /// Returns MappedLogicalDeviceVM items, the type UpdateMappedLogicalDevices accepts for a
        /// map id.
        /// </summary>
        IEnumerable<MappedLogicalDeviceVM> GetRegionMapCapabilities(int mapId);
        IEnumerable<LogicalDeviceVM> GetLogicalDevices();
        IEnumerable<LogicalDeviceAttributeVM> GetLogicalDeviceAttributes(int logicalDeviceId);
        /// <summary>
        /// Both updates pair a collection with a region map id, so the caller must pass the id of
        /// the map the items belong to.
        /// </summary>
        void UpdateStaticFeatures(IEnumerable<StaticFeatureM> tracks, int regionMapId);
        void UpdateMappedLogicalDevices(IEnumerable<MappedLogicalDeviceVM> logicalDevices, int regionMapId);

        /// <summary>
        /// These take no arguments and return a plain int, so even an empty store yields an int and
        /// never null.
        /// </summary>
        int GetMaxCapabilityId();
        int GetMaxControllerId();
        int GetMaxLogicalDeviceId();
        int GetMaxRegionMapId();
        int GetMaxMappedLogicalDeviceId();
        int GetMaxStaticFeatureId();
        IEnumerable<CapabilityTypeM> GetCapabilityTypes();
        IEnumerable<ControllerM> GetControllers();
        /// <summary>
        /// Overload of the parameterless GetControllers that takes a controller net id.
        /// </summary>
        IEnumerable<ControllerM> GetControllers(int controllerNetId);
        void CreateControllers(IEnumerable<ControllerM> controllers);
        /// <summary>
        /// Overloads accept CapabilitySM or CapabilityM sequences, so a caller holding either form
        /// can insert without converting.
        /// </summary>
        void CreateCapabilities(IEnumerable<CapabilitySM> capabilities);
        void CreateCapabilities(IEnumerable<CapabilityM> capabilities);
        IEnumerable<CapabilityVM> GetCapabilities(int controllerId);
        LogicalDeviceConfigureVM GetLogicalDeviceConfig(int selectedLogicalDeviceId);
        IEnumerable<LogicalDeviceControlConfigVM> GetLogicalDeviceControls(int selectedLogicalDeviceId);
        /// <summary>
        /// allowDuplicates is true when omitted; the three ids select the logical device, the type
        /// control and the controller net.
        /// </summary>
        IEnumerable<CapabilityVM> GetAvailableCapabilities(int logicalDeviceId, int logicalDeviceTypeControlId, int controllerNetId, bool allowDuplicates = true);
        /// <summary>
        /// Overloads accept either the configure view model or the SM form of a logical device.
        /// </summary>
        void UpdateLogicalDevice(LogicalDeviceConfigureVM selectedLogicalDevice);
        void UpdateLogicalDevice(LogicalDeviceSM logicalDevice);
        IEnumerable<LogicalDeviceTypeStateVM> GetLogicalDeviceTypeStates(int logicalDeviceTypeId);
        /// <summary>
        /// Needs both a device type id and a state id; the connect and transition reads below take
        /// the same pair.
        /// </summary>
        IEnumerable<LogicalDeviceTypeStateAttributeValueM> GetLogicalDeviceTypeStateAttributeValues(int logicalDeviceTypeId, int logicalDeviceTypeStateId);
        IEnumerable<LogicalDeviceControlVM> GetMappedLogicalDeviceControls(int logicalDeviceId);
        IEnumerable<LogicalDeviceTypeControlAttributeMappingVM> GetCapabilityAttributeMappings(int logicalDeviceTypeControlId);
        IEnumerable<CapabilityTypeAttributeM> GetCapabilityTypeAttributes();
        IEnumerable<LogicalDeviceTypeM> GetLogicalDeviceTypes();
        IEnumerable<LogicalDeviceTypeControlM> GetLogicalDeviceTypeControls();
        IEnumerable<LogicalDeviceTypeControlAttributeM> GetLogicalDeviceTypeControlAttributes();
        IEnumerable<LogicalDeviceTypeControlCapabilityM> GetLogicalDeviceTypeControlCapabilities();

        IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes();
        IEnumerable<FeatureConnectM> GetFeatureConnects(int mapId);
        IEnumerable<LogicalDeviceTypeStateM> GetLogicalDeviceTypeStates();
        /// <summary>
        /// Each catalogue create inserts one table from a sequence of its M type.
        /// </summary>
        void CreateCapabilityTypeAttributes(IEnumerable<CapabilityTypeAttributeM> capabilityTypeAttributes);
        void CreateCapabilityTypes(IEnumerable<CapabilityTypeM> capabilitiesTypes);
        void CreateLogicalDeviceTypes(IEnumerable<LogicalDeviceTypeM> logicalDeviceTypes);
        void CreateLogicalDeviceTypeControls(IEnumerable<LogicalDeviceTypeControlM> logicalDeviceTypeControls);
        void CreateLogicalDeviceTypeControlAttributes(IEnumerable<LogicalDeviceTypeControlAttributeM> logicalDeviceTypeControlAttributes);
        void CreateLogicalDeviceTypeControlCapabilities(IEnumerable<LogicalDeviceTypeControlCapabilityM> logicalDeviceTypeControlCapabilities);
        void CreateLogicalDeviceTypeAttributes(IEnumerable<LogicalDeviceTypeAttributeM> logicalDeviceTypeAttributes);
        void CreateLogicalDeviceTypeStates(IEnumerable<LogicalDeviceTypeStateM> logicalDeviceTypeStates);
        void CreateLogicalDeviceTypeStateAttributeValues(IEnumerable<LogicalDeviceTypeStateAttributeValueM> logicalDeviceTypeStateAttributeValues);
        IEnumerable<LogicalDeviceTypeStateConnectM> GetLogicalDeviceTypeStateConnects(int logicalDeviceTypeId, int logicalDeviceTypeStateId);
        IEnumerable<LogicalDeviceTypeStateTransitionM> GetLogicalDeviceTypeStateTransitions(int logicalDeviceTypeId, int logicalDeviceTypeStateId);
        void CreateRegionMap(RegionMapM newRegionMap);
        /// <summary>
        /// Single-item creates for a device and one attribute sit beside the batch creates, which
        /// take SM sequences.
        /// </summary>
        void CreateLogicalDevice(LogicalDeviceM logicalDeviceM);
        IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes(int logicalDeviceTypeId);
        void CreateLogicalDeviceAttribute(LogicalDeviceAttributeM logicalDeviceAttribute);
        void CreateLogicalDevices(IEnumerable<LogicalDeviceSM> newLogicalDevices);
        void CreateLogicalDeviceAttributes(IEnumerable<LogicalDeviceAttributeSM> attributes);
        void CreateLogicalDeviceControlMappings(IEnumerable<LogicalDeviceControlMappingSM> controlMappings);
        /// <summary>
        /// These batch updates take the same SM types as the three batch creates just above them.
        /// </summary>
        void UpdateLogicalDevices(IEnumerable<LogicalDeviceSM> logicalDevices);
        void UpdateLogicalDeviceAttributes(IEnumerable<LogicalDeviceAttributeSM> attributes);
        void UpdateLogicalDeviceControlMappings(IEnumerable<LogicalDeviceControlMappingSM> controlMappings);

        /// <summary>
        /// Overloads fetch one map either by int id or by region name.
        /// </summary>
        RegionMapM GetRegionMapM(int regionMapId);
        RegionMapM GetRegionMapM(string regionName);
        void CreateRegionMapSM(RegionMapSM newRegionMap);
        /// <summary>
        /// Looks up a logical device by its Guid key rather than an int id.
        /// </summary>
        LogicalDeviceM GetLogicalDeviceByKey(Guid logicalDeviceKey);
        void CreateMappedLogicalDevice(MappedLogicalDeviceSM mappedLogicalDevice);
        void CreateStaticFeature(StaticFeatureSM staticFeature);

        /// <summary>
        /// Takes only the map id; whether related features and mapped devices go with it is left to
        /// the implementation.
        /// </summary>
        void DeleteRegionMap(int regionMapId);

        int GetMaxFeatureId();

        /// <summary>
        /// Takes an array rather than an IEnumerable, like the state connect create below.
        /// </summary>
        void CreateLogicalDeviceTypeAttachmentValues(LogicalDeviceTypeAttachmentM[] standardLogicalDeviceTypeAttachmentValues);

        void CreateLogicalDeviceTypeStateConnectValues(LogicalDeviceTypeStateConnectM[] standardLogicalDeviceTypeStateConnectValues);

        /// <summary>
        /// Same collection plus map id shape as UpdateStaticFeatures.
        /// </summary>
        void UpdateFeatureConnects(IEnumerable<FeatureConnectM> featureConnects, int regionMapId);

        IEnumerable<ControllerNetM> GetControllerNets();

        void InsertNewLocoControllerNets(IEnumerable<ControllerNetM> controllerNets);

        IEnumerable<SettingM> GetSettings();

        void CreateCapabilityTypeTunings(IEnumerable<CapabilityTypeTuningM> capabilityTypeTunings);

        /// <summary>
        /// Tunings are read either all at once or for one capability type id.
        /// </summary>
        IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings();
        IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings(int capabilityTypeId);

        /// <summary>
        /// Takes a concrete List, unlike the IEnumerable parameters elsewhere.
        /// </summary>
        void UpdateControllersM(List<ControllerM> scannedControllers);

        void UpdateSettings(IEnumerable<SettingM> settings);
        void DeleteControllerNet(int controllerNetId);
        void DeleteLogicalDevice(int logicalDeviceId);
        void UpdateControllerNets(IEnumerable<ControllerNetM> controllerNets);

        void UpdateRegionMap(RegionMapVM selectedMap);

        void CreateFeatureConnect(FeatureConnectSM featureConnect);

        void DeleteController(int controllerId);

        /// <summary>
        /// The clear calls take no argument, unlike the id-based deletes.
        /// </summary>
        void ClearLogicalDevices();

        void ClearControllers();

        void CreateLogicalDeviceTypeStateTransitions(IEnumerable<LogicalDeviceTypeStateTransitionM> logicalDeviceTypeStateTransitions);

        /// <summary>
        /// Nullable, so callers must handle a null result; the write below takes a plain int.
        /// </summary>
        int? GetInstallVersion();

        void UpdateInstallationVersion(int currentDBVersion);

        /// <summary>
        /// Sets the display name of one controller by id without passing a whole ControllerM.
        /// </summary>
        void UpdateControllerName(int controllerId, string displayName);
    }
}
