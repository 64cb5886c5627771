/*
 * Keeps the device-type catalogue for a view model, in two steps that share the static
 * BaseVM.Repository. UpdateData writes the static standard catalogue arrays into the repository
 * whenever the stored installation version differs from CurrentDBVersion. UpdateView reads the
 * catalogue tables back into array-backed properties. Because both go through the static
 * repository, they act on the same store whichever constructor built the instance.
 */
using System.Collections.Generic;
using System.Linq;
using Contract.Interface;
using Contract.ViewModel;

namespace Contract.Model
{
    public partial class  DeviceTypesVM: BaseVM
    {
        /// <summary>
        /// Catalogue version that UpdateData compares with the stored installation version and
        /// records after writing; any stored value other than 6, whether lower or higher, causes
        /// the whole catalogue to be written again.
        /// </summary>
        int CurrentDBVersion = 6;

        public DeviceTypesVM(IWifiControllerService wifiControllerService, ITowerRepository repository)
            : base(wifiControllerService, repository)
        {
        }

        /// <summary>
        /// Leaves all setup to the base class; UpdateView and UpdateData still work on such an
        /// instance because they reach the repository through the static BaseVM.Repository rather
        /// than an instance field.
        /// </summary>
        public DeviceTypesVM()
        {

        }

        /// <summary>
        /// These snapshot properties stay null until UpdateView runs. CapabilityTypes and
        /// CapabilityTypeAttributes can be replaced only from inside this class, while the logical
        /// device type collections can also be assigned by callers.
        /// </summary>
        public IEnumerable<CapabilityTypeM> CapabilityTypes { get; private set; }
        public IEnumerable<CapabilityTypeAttributeM> CapabilityTypeAttributes { get; private set; }
        public IEnumerable<LogicalDeviceTypeM> LogicalDeviceTypes { get; set; }
        public IEnumerable<LogicalDeviceTypeControlM> LogicalDeviceTypeControls { get; set; }
        public IEnumerable<LogicalDeviceTypeControlAttributeM> LogicalDeviceTypeControlAttributes { get; set; }
        public IEnumerable<LogicalDeviceTypeControlCapabilityM> LogicalDeviceTypeControlCapabilities { get; set; }
        public IEnumerable<LogicalDeviceTypeAttributeM> LogicalDeviceTypeAttributes { get; set; }
        public IEnumerable<LogicalDeviceTypeStateM> LogicalDeviceTypeStates { get; set; }
        public IEnumerable<LogicalDeviceTypeStateAttributeValueM> LogicalDeviceTypeStateAttributeValues { get; set; }
        public static LogicalDeviceCategoryM[] LogicalDeviceCategories;
        /// <summary>
        /// Standard catalogue rows shared by every instance of the class; UpdateData passes each
        /// array unchanged to its matching repository create call.
        /// </summary>
        static CapabilityTypeM[] StandardCapabilitiesTypes;
        static CapabilityTypeTuningM[] StandardCapabilityTypeTunings;
        static CapabilityTypeAttributeM[] StandardCapabilityTypeAttributes;
        static LogicalDeviceTypeM[] StandardLogicalDeviceTypes;
        static LogicalDeviceTypeControlM[] StandardLogicalDeviceTypeControls;
        static LogicalDeviceTypeControlAttributeM[] StandardLogicalDeviceTypeControlAttributes;
        static LogicalDeviceTypeControlCapabilityM[] StandardLogicalDeviceTypeControlCapabilities;
        static LogicalDeviceTypeAttributeM[] StandardLogicalDeviceTypeAttributes;
        static LogicalDeviceTypeStateM[] StandardLogicalDeviceTypeStates;
        static LogicalDeviceTypeStateTransitionM[] StandardLogicalDeviceTypeStateTransitions;
        static LogicalDeviceTypeStateAttributeValueM[] StandardLogicalDeviceTypeStateAttributeValues;
        static LogicalDeviceTypeAttachmentM[] StandardLogicalDeviceTypeAttachmentValues;
        static LogicalDeviceTypeStateConnectM[] StandardLogicalDeviceTypeStateConnectValues;

        /// <summary>
        /// Each query is materialised with ToArray, so the properties hold fixed snapshots and
        /// enumerating them later does not query the repository again; call this again to pick up
        /// later repository changes.
        /// </summary>
        public void UpdateView()
        {
            CapabilityTypes = BaseVM.Repository.GetCapabilityTypes().ToArray();
            var capabilityTypeTunings = BaseVM.Repository.GetCapabilityTypeTunings().ToArray();
            CapabilityTypeAttributes = BaseVM.Repository.GetCapabilityTypeAttributes().ToArray();
            LogicalDeviceTypes = BaseVM.Repository.GetLogicalDeviceTypes().ToArray();
            LogicalDeviceTypeControls = BaseVM.Repository.GetLogicalDeviceTypeControls().ToArray();
            LogicalDeviceTypeControlAttributes = BaseVM.Repository.GetLogicalDeviceTypeControlAttributes().ToArray();
            LogicalDeviceTypeControlCapabilities = BaseVM.Repository.GetLogicalDeviceTypeControlCapabilities().ToArray();
            LogicalDeviceTypeAttributes = BaseVM.Repository.GetLogicalDeviceTypeAttributes().ToArray();
            LogicalDeviceTypeStates = BaseVM.Repository.GetLogicalDeviceTypeStates().ToArray();
        }
        

        public void UpdateData()
        {
            // With no recorded version the value is null and the check fails, so the catalogue is
            // written; a stored 6 returns at once, while a stored 4 or 7 also falls through and
            // rewrites everything.
            int? installationVersion = BaseVM.Repository.GetInstallationVersion();
            if (installationVersion != null && installationVersion == CurrentDBVersion)
                return;

            // Capability tables are written first, then the logical device type tables, in the
            // same fixed order on every run.
            BaseVM.Repository.CreateCapabilityTypes(StandardCapabilitiesTypes);
            BaseVM.Repository.CreateCapabilityTypeTunings(StandardCapabilityTypeTunings);
            BaseVM.Repository.CreateCapabilityTypeAttributes(StandardCapabilityTypeAttributes);
            
            BaseVM.Repository.CreateLogicalDeviceTypes(StandardLogicalDeviceTypes);
            BaseVM.Repository.CreateLogicalDeviceTypeControls(StandardLogicalDeviceTypeControls);
            BaseVM.Repository.CreateLogicalDeviceTypeControlAttributes(StandardLogicalDeviceTypeControlAttributes);
            BaseVM.Repository.CreateLogicalDeviceTypeControlCapabilities(StandardLogicalDeviceTypeControlCapabilities);
            BaseVM.Repository.CreateLogicalDeviceTypeAttributes(StandardLogicalDeviceTypeAttributes);
            BaseVM.Repository.CreateLogicalDeviceTypeStates(StandardLogicalDeviceTypeStates);
            BaseVM.Repository.CreateLogicalDeviceTypeStateTransitions(StandardLogicalDeviceTypeStateTransitions);
            BaseVM.Repository.CreateLogicalDeviceTypeStateAttributeValues(StandardLogicalDeviceTypeStateAttributeValues);
            BaseVM.Repository.CreateLogicalDeviceTypeAttachmentValues(StandardLogicalDeviceTypeAttachmentValues);
            BaseVM.Repository.CreateLogicalDeviceTypeStateConnectValues(StandardLogicalDeviceTypeStateConnectValues);

            // The version is recorded only after every catalogue table is written, so a create
            // call that throws leaves it unrecorded and the next run writes the catalogue again.
            BaseVM.Repository.UpdateInstallationVersion(CurrentDBVersion);
        }
    }
}
