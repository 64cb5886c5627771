/*
 * Declares a second repository contract that repeats many IRepository signatures but differs in
 * some names and shapes and adds bulk calls that return values. A single map is read here as
 * RegionMapVM or RegionMapSM by id, and track updates go through UpdateTracks.
 * UpdateLogicalDevices takes an int-to-int dictionary that only UpdateControllers or
 * LookupMappedControllers produce here, so one of those runs first. The installation version read
 * is named GetInstallationVersion.
 */
using Contract.Json;
using Contract.Model;
using Contract.Model.Settings;
using System.Collections.Generic;

namespace Contract.Interface
{
    public interface ITowerRepository
    {
        IEnumerable<RegionMapM> GetRegionMapSummaries();
        IEnumerable<LogicalDeviceVM> GetLogicalDevices();
        IEnumerable<LogicalDeviceAttributeVM> GetLogicalDeviceAttributes(int logicalDeviceId);
        /// <summary>
        /// Unlike IRepository, reads one map by id as RegionMapVM.
        /// </summary>
        RegionMapVM GetRegionMap(int mapId);
        /// <summary>
        /// Same parameters as IRepository.UpdateStaticFeatures under another name.
        /// </summary>
        void UpdateTracks(IEnumerable<StaticFeatureM> tracks, int regionMapId);
        void UpdateMappedLogicalDevices(IEnumerable<MappedLogicalDeviceVM> logicalDevices, int regionMapId);
        int GetMaxControllerId();
        int GetMaxCapabilityId();
        IEnumerable<CapabilityTypeM> GetCapabilityTypes();
        IEnumerable<ControllerM> GetControllers(int controllerNetId);
        void CreateControllers(IEnumerable<ControllerM> controllers);
        void CreateCapabilities(IEnumerable<CapabilitySM> capabilities);
        void CreateCapabilities(IEnumerable<CapabilityM> capabilities);
        IEnumerable<CapabilityVM> GetCapabilities(int controllerId);
        /// <summary>
        /// Takes a controller net id and a showAllCapabilities flag besides the device id, where
        /// the IRepository version takes the id alone.
        /// </summary>
        LogicalDeviceConfigureVM GetLogicalDeviceConfig(int selectedLogicalDeviceId, int controllerNetId, bool showAllCapabilities);
        /// <summary>
        /// Same parameter type as IRepository.UpdateLogicalDevice under another name.
        /// </summary>
        void UpdateSelectedLogicalDevice(LogicalDeviceConfigureVM selectedLogicalDevice);
        IEnumerable<CapabilityTypeAttributeM> GetCapabilityTypeAttributes();
        IEnumerable<LogicalDeviceTypeM> GetLogicalDeviceTypes();
        IEnumerable<LogicalDeviceTypeControlM> GetLogicalDeviceTypeControls();
        IEnumerable<LogicalDeviceTypeControlAttributeM> GetLogicalDeviceTypeControlAttributes();
        IEnumerable<LogicalDeviceTypeControlCapabilityM> GetLogicalDeviceTypeControlCapabilities();
        int GetMaxFeatureId();
        IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes();
        IEnumerable<LogicalDeviceTypeStateM> GetLogicalDeviceTypeStates();
        void CreateCapabilityTypes(IEnumerable<CapabilityTypeM> capabilitiesTypes);
        void CreateCapabilityTypeAttributes(IEnumerable<CapabilityTypeAttributeM> capabilityTypeAttributes);
        void CreateRegionMap(RegionMapM newRegionMap);
        void CreateLogicalDeviceTypes(IEnumerable<LogicalDeviceTypeM> logicalDeviceTypes);
        void UpdateFeatureConnects(IEnumerable<FeatureConnectM> featureConnects, int regionMapId);
        void CreateLogicalDeviceTypeControls(IEnumerable<LogicalDeviceTypeControlM> logicalDeviceTypeControls);
        void CreateLogicalDeviceTypeControlAttributes(IEnumerable<LogicalDeviceTypeControlAttributeM> logicalDeviceTypeControlAttributes);
        void CreateLogicalDeviceTypeControlCapabilities(IEnumerable<LogicalDeviceTypeControlCapabilityM> logicalDeviceTypeControlCapabilities);
        void CreateLogicalDeviceTypeAttributes(IEnumerable<LogicalDeviceTypeAttributeM> logicalDeviceTypeAttributes);
        /// <summary>
        /// Reads one map in SM form, the type UpdateMap accepts.
        /// </summary>
        RegionMapSM GetRegionMapSM(int regionMapId);
        void CreateLogicalDeviceTypeStates(IEnumerable<LogicalDeviceTypeStateM> logicalDeviceTypeStates);
        void CreateLogicalDeviceTypeStateTransitions(IEnumerable<LogicalDeviceTypeStateTransitionM> logicalDeviceTypeStateTransitions);
        void CreateLogicalDeviceTypeStateAttributeValues(IEnumerable<LogicalDeviceTypeStateAttributeValueM> logicalDeviceTypeStateAttributeValues);
        void InsertNewLocoControllerNets(IEnumerable<ControllerNetM> controllerNets);
        void CreateLogicalDevice(LogicalDeviceM logicalDeviceM);
        IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes(int logicalDeviceTypeId);
        void CreateLogicalDeviceAttribute(LogicalDeviceAttributeM logicalDeviceAttribute);
        /// <summary>
        /// Unlike the void writes, returns an int; the caller also supplies lastFeatureId.
        /// </summary>
        int UpdateMap(RegionMapSM map, int lastFeatureId);
        /// <summary>
        /// The SM reads for controllers and logical devices give the types the bulk updates below
        /// accept.
        /// </summary>
        IEnumerable<ControllerSM> GetControllerSMs();
        /// <summary>
        /// Its Dictionary&lt;int,int&gt; result has the shape UpdateLogicalDevices takes as
        /// controllerDictionary.
        /// </summary>
        Dictionary<int, int> UpdateControllers(IEnumerable<ControllerSM> controllers);
        IEnumerable<LogicalDeviceVM> GetLogicalDeviceVMs();
        IEnumerable<LogicalDeviceSM> GetLogicalDeviceSMs();
        /// <summary>
        /// controllerDictionary comes from UpdateControllers or LookupMappedControllers, the only
        /// members here that return that type.
        /// </summary>
        void UpdateLogicalDevices(IEnumerable<LogicalDeviceSM> logicalDevices, Dictionary<int,int> controllerDictionary);
        void DeleteRegionMap(int regionMapId);
        void CreateLogicalDeviceTypeAttachmentValues(LogicalDeviceTypeAttachmentM[] standardLogicalDeviceTypeAttachmentValues);

        void CreateLogicalDeviceTypeStateConnectValues(LogicalDeviceTypeStateConnectM[] standardLogicalDeviceTypeStateConnectValues);

        IEnumerable<ControllerNetM> GetControllerNets();

        IEnumerable<SettingM> GetSettings();

        void CreateCapabilityTypeTunings(IEnumerable<CapabilityTypeTuningM> capabilityTypeTunings);

        void UpdateRegionMap(RegionMapVM selectedMap);

        IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings();

        void UpdateControllersM(List<ControllerM> scannedControllers);

        void UpdateSettings(IEnumerable<SettingM> settings);
        void DeleteControllerNet(int controllerNetId);
        void DeleteLogicalDevice(int logicalDeviceId);
        void ClearLogicalDevices();
        void UpdateControllerNets(IEnumerable<ControllerNetM> controllerNets);

        void DeleteController(int controllerId);

        void ClearControllers();
        /// <summary>
        /// Produces the same dictionary shape from logical devices, for callers that do not call
        /// UpdateControllers.
        /// </summary>
        Dictionary<int, int> LookupMappedControllers(IEnumerable<LogicalDeviceSM> logicalDevices);
        /// <summary>
        /// Nullable like IRepository.GetInstallVersion, under a longer name.
        /// </summary>
        int? GetInstallationVersion();

        void UpdateInstallationVersion(int currentDBVersion);

        void UpdateControllerName(int controllerId, string displayName);
    }
}
