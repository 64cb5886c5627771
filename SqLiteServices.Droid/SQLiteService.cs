/*
 * Stores and reads region maps, logical devices, controllers, capabilities, device-type reference
 * data, settings and the install version in one SQLite file, using the sqlite-net API.
 * GetConnection opens the file, creates any missing tables and returns the connection. Every other
 * method opens its own connection from it, runs parameterised SQL with ? placeholders, and
 * disposes the connection before returning, so no state is kept between calls. Reads return lists
 * that Query has already filled. Sync-style writes compare a caller's full set with the stored
 * rows and then insert, update or delete. FeatureM rows are the parent rows under which mapped
 * devices, static features and connects are stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Contract.Interface;
using Contract.Model;
using Contract.Model.Settings;
using SQLite;
using Xamarin.Forms;

namespace SqLiteServices.Droid
{
    /// <summary>
    /// Implements IRepository on a single SQLite file and holds no fields. Each method gets a fresh
    /// connection from GetConnection inside a using block, so the connection is closed when the
    /// method returns or throws. No method depends on another having been called first.
    /// </summary>
    public class SQLiteService : IRepository
    {
        /// <summary>
        /// Builds the database path, opens the file and makes sure all 26 model tables exist before
        /// returning the open connection. Every repository method calls this, so the table checks
        /// run on each call. A new model type only gets a table once a CreateTable line for it is
        /// added here.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "TowerOperator.db";

            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Documents folder

            // The file sits in the folder that Environment.SpecialFolder.Personal resolves to, so
            // each call reaches the same database file while that folder stays the same.
            var path = Path.Combine(documentsPath, sqliteFilename);

            // Declared outside the try so the catch block can reach it; it stays null when the
            // constructor itself throws.
            SQLiteConnection conn = null;
            try
            {
                // Create makes the file when it is missing, ReadWrite allows writes, and FullMutex
                // serialises use of the connection across threads. storeDateTimeAsTicks makes
                // sqlite-net store DateTime values as tick counts, so anything else reading this
                // file must use the same setting to get the same dates back.
                conn = new SQLiteConnection(path,
                    SQLiteOpenFlags.Create |
                    SQLiteOpenFlags.ReadWrite |
                    SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: true);
                // CreateTable builds a table from the model type's properties when the table is
                // absent and leaves existing rows in place; sqlite-net also adds columns for newly
                // added properties. The SQL strings below use these same table names.
                conn.CreateTable<RegionMapM>();
                conn.CreateTable<FeatureM>();
                conn.CreateTable<StaticFeatureM>();
                conn.CreateTable<ControllerM>();
                conn.CreateTable<CapabilityM>();
                conn.CreateTable<CapabilityTypeTuningM>();
                conn.CreateTable<MappedLogicalDeviceM>();
                conn.CreateTable<LogicalDeviceTypeM>();
                conn.CreateTable<LogicalDeviceTypeAttributeM>();
                conn.CreateTable<LogicalDeviceTypeControlM>();
                conn.CreateTable<LogicalDeviceTypeControlCapabilityM>();
                conn.CreateTable<LogicalDeviceM>();
                conn.CreateTable<LogicalDeviceAttributeM>();
                conn.CreateTable<CapabilityTypeM>();
                conn.CreateTable<LogicalDeviceControlMappingM>();
                conn.CreateTable<CapabilityTypeAttributeM>();
                conn.CreateTable<LogicalDeviceTypeControlAttributeM>();
                conn.CreateTable<LogicalDeviceTypeStateM>();
                conn.CreateTable<LogicalDeviceTypeStateTransitionM>();
                conn.CreateTable<LogicalDeviceTypeStateAttributeValueM>();
                conn.CreateTable<LogicalDeviceTypeAttachmentM>();
                conn.CreateTable<LogicalDeviceTypeStateConnectM>();
                conn.CreateTable<FeatureConnectM>();
                conn.CreateTable<SettingM>();
                conn.CreateTable<ControllerNetM>();
                conn.CreateTable<InstallVersionM>();

                // The caller owns the returned connection and must dispose it; every method in
                // this class does so with a using block.
                return conn;
            }
            catch (Exception)
            {
                // The cause reaches the caller, and a connection opened before the failure is
                // closed, so it keeps no file handle or lock.
                conn?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Lists every logical device placed on one region map. It joins the FeatureM row (map id
        /// and lock flag), the MappedLogicalDeviceM placement (position, expansion, rotation), the
        /// LogicalDeviceM row, and the type's representation and category. Inner joins drop any
        /// placement whose feature, device or device type row is missing. A map with no placements
        /// gives an empty list.
        /// </summary>
        public IEnumerable<MappedLogicalDeviceVM> GetRegionMapCapabilities(int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var mlds = cn.Query<MappedLogicalDeviceVM>(
                    @"select f.FeatureId, f.RegionMapId, f.Locked, mld.LogicalDeviceId, mld.PositionX, mld.PositionY, mld.ExpansionX, mld.ExpansionY, mld.RotationDegrees, ld.*, ldt.RepresentationType, ldt.LogicalDeviceCategoryId from MappedLogicalDeviceM mld 
inner join FeatureM f on f.FeatureId = mld.FeatureId
inner join LogicalDeviceM ld on ld.LogicalDeviceId = mld.LogicalDeviceId
inner join LogicalDeviceTypeM ldt on ldt.LogicalDeviceTypeId = ld.LogicalDeviceTypeId
where f.RegionMapId = ?", regionMapId);
                // Query fills a list before it returns, so the rows stay usable after the using
                // block disposes the connection.
                return mlds;
            }
        }

        /// <summary>
        /// Returns every logical device merged with its type row. The inner join leaves out a
        /// device whose LogicalDeviceTypeId matches no LogicalDeviceTypeM row.
        /// </summary>
        public IEnumerable<LogicalDeviceVM> GetLogicalDevices()
        {
            using(var cn = GetConnection())
            {
                var lds = cn.Query<LogicalDeviceVM>(
                @"select ld.*, ldt.* from LogicalDeviceM ld
inner join LogicalDeviceTypeM ldt on ldt.LogicalDeviceTypeId = ld.LogicalDeviceTypeId
");
                return lds;
            }
        }

        /// <summary>
        /// Reads the stored attribute values of one device, each joined to its type-attribute
        /// definition. A value whose LogicalDeviceTypeAttributeId has no definition row is not
        /// returned.
        /// </summary>
        public IEnumerable<LogicalDeviceAttributeVM> GetLogicalDeviceAttributes(int logicalDeviceId)
        {
            using (var cn = GetConnection())
            {
                var lda = cn.Query<LogicalDeviceAttributeVM>("select lda.*, lta.* from LogicalDeviceAttributeM lda inner join LogicalDeviceTypeAttributeM lta on lta.LogicalDeviceTypeAttributeId = lda.LogicalDeviceTypeAttributeId where lda.LogicalDeviceId = ?", logicalDeviceId);
                return lda;
            }
        }

        /// <summary>
        /// Returns every region map row, or an empty list when none exist.
        /// </summary>
        public IEnumerable<RegionMapM> GetRegionMapSummaries()
        {
            using (var cn = GetConnection())
            {
                var rmSummaries = cn.Query<RegionMapM>(
                @"select rm.* from RegionMapM rm");
                return rmSummaries;
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no map has this id, unlike GetRegionMapM,
        /// which returns null. Callers must pass an existing id.
        /// </summary>
        public RegionMapM GetRegionMapSummary(int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var rm = cn.Query<RegionMapM>(@"select rm.* from RegionMapM rm where rm.RegionMapId = ?", regionMapId).First();
                return rm;
            }
        }

        /// <summary>
        /// Returns the static features of one map with the FeatureM lock flag and map id merged in.
        /// The inner join keeps only StaticFeatureM rows whose FeatureId has a FeatureM row for
        /// that map.
        /// </summary>
        public IEnumerable<StaticFeatureM> GetRegionMapTracks(int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var tracks = cn.Query<StaticFeatureM>(
                    @"select f.FeatureId, f.RegionMapId, f.Locked, sf.StartX, sf.StartY, sf.EndX, sf.EndY, sf.ZValue, sf.Text, sf.StaticFeatureType 
 from StaticFeatureM sf 
inner join FeatureM f on f.FeatureId = sf.FeatureId where f.RegionMapId = ?", regionMapId);
                return tracks;
            }
        }

        /// <summary>
        /// Makes the stored static features of a map match the passed set, keyed by FeatureId. Ids
        /// not yet stored are inserted, ids present on both sides are overwritten, and stored ids
        /// missing from the set are deleted, so passing an empty set deletes all static features of
        /// the map. The statements run one by one without a transaction, so an exception partway
        /// through leaves the earlier changes in place.
        /// </summary>
        public void UpdateStaticFeatures(
            IEnumerable<StaticFeatureM> staticFeatures, int regionMapId)
        {
            using (var cn = GetConnection())
            {
                // Query returns a list, so the stored set is fixed at this point. Rows inserted
                // below are not seen by the later update and delete filters, which keeps a newly
                // inserted track from also being updated.
                var existingTracks = cn.Query<StaticFeatureM>(
                    @"select sf.* from StaticFeatureM sf 
inner join FeatureM f on f.FeatureId = sf.FeatureId where f.RegionMapId = ?", regionMapId);

                // Example: stored ids {1,2} and passed ids {2,3} make 3 new, 2 updated and 1
                // deleted. Each filter rescans existingTracks for every passed item, so the work
                // grows with the product of both sizes.
                var newTracks = staticFeatures.Where(tk => !existingTracks.Any(et => et.FeatureId == tk.FeatureId));
                foreach (var newTrack in newTracks)
                {
                    // The FeatureM parent row goes in before the StaticFeatureM child that shares
                    // its FeatureId. RegionMapId is taken from the track itself, not from the
                    // regionMapId argument.
                    cn.Execute(@"insert into FeatureM (FeatureId, RegionMapId, Locked) values (?, ?, ?)", newTrack.FeatureId, newTrack.RegionMapId, newTrack.Locked);
                    cn.Execute(@"insert into StaticFeatureM (FeatureId, StartX, StartY, EndX, EndY, ZValue, Text, StaticFeatureType) values (?, ?, ?, ?, ?, ?, ?, ?)", newTrack.FeatureId, newTrack.StartX, newTrack.StartY, newTrack.EndX, newTrack.EndY, newTrack.ZValue, newTrack.Text, newTrack.StaticFeatureType);
                }

                var updatedTracks = staticFeatures.Where(tk => existingTracks.Any(et => et.FeatureId == tk.FeatureId));
                foreach(var updatedTrack in updatedTracks)
                {
                    // Only the geometry, text, type and lock flag change; the RegionMapId stored
                    // in FeatureM is left as it is.
                    cn.Execute(@"update StaticFeatureM set StartX = ?, StartY = ?, EndX = ?, EndY = ?, ZValue = ?, Text = ?, StaticFeatureType = ? where FeatureId = ?", updatedTrack.StartX, updatedTrack.StartY, updatedTrack.EndX, updatedTrack.EndY, updatedTrack.ZValue, updatedTrack.Text, updatedTrack.StaticFeatureType, updatedTrack.FeatureId);
                    cn.Execute(@"update FeatureM set Locked = ? where FeatureId = ?", updatedTrack.Locked, updatedTrack.FeatureId);
                }

                // A stored track is deleted when no passed item carries its FeatureId. Its ids are
                // looked up through the StaticFeatureM join and collected with ToArray, so the
                // query finishes before any row changes. The FeatureM row goes first, then the
                // StaticFeatureM row.
                var deletedTracks = existingTracks.Where(et => !staticFeatures.Any(tk => tk.FeatureId == et.FeatureId));
                foreach(var deletedTrack in deletedTracks)
                {
                    foreach(var featureId in cn.Query<FeatureM>(@"select f.* from StaticFeatureM sf inner join FeatureM f on f.FeatureId = sf.FeatureId where f.FeatureId = ?", deletedTrack.FeatureId).Select(f => f.FeatureId).ToArray())
                    {
                        cn.Execute(@"delete from FeatureM where FeatureId = ?", featureId);
                    }
                    cn.Execute(@"delete from StaticFeatureM where FeatureId = ?", deletedTrack.FeatureId);
                }
            }
        }

        /// <summary>
        /// Syncs the mapped devices of one map with the passed set, keyed by FeatureId, in the same
        /// way as UpdateStaticFeatures. A new item gets a FeatureM row and then a
        /// MappedLogicalDeviceM row. A match gets its placement and lock updated but keeps its
        /// LogicalDeviceId. A stored item that is not passed loses both rows. The stored set is
        /// read once as a list, so new inserts are not treated as updates.
        /// </summary>
        public void UpdateMappedLogicalDevices(IEnumerable<MappedLogicalDeviceVM> mappedLogicalDevices, int regionMapId)
        {
            using(var cn = GetConnection())
            {
                var existingMLDs = cn.Query<MappedLogicalDeviceM>("select mld.* from MappedLogicalDeviceM mld inner join FeatureM f on f.FeatureId = mld.FeatureId where f.RegionMapId = ?", regionMapId);

                var newMLDs = mappedLogicalDevices.Where(mld => !existingMLDs.Any(emld => emld.FeatureId == mld.FeatureId));
                foreach(var newMld in newMLDs)
                {
                    cn.Execute(@"insert into FeatureM (FeatureId, RegionMapId, Locked) values (?, ?, ?)", newMld.FeatureId, newMld.RegionMapId, newMld.Locked);
                    // The placement row uses the same FeatureId as the FeatureM row inserted just
                    // before it, and takes LogicalDeviceId from the item.
                    cn.Execute(@"insert into MappedLogicalDeviceM (FeatureId, LogicalDeviceId, PositionX, PositionY, ExpansionX, ExpansionY, RotationDegrees) values (?, ?, ?, ?, ?, ?, ?)", newMld.FeatureId, newMld.LogicalDeviceId, newMld.PositionX, newMld.PositionY, newMld.ExpansionX, newMld.ExpansionY, newMld.RotationDegrees);
                }

                var updatedMLDs = mappedLogicalDevices.Where(mld => existingMLDs.Any(emld => emld.FeatureId == mld.FeatureId));
                foreach(var updatedMld in updatedMLDs)
                {
                    // Position, expansion, rotation and lock are the only fields written for a
                    // device that already exists on the map.
                    cn.Execute(@"update MappedLogicalDeviceM set PositionX = ?, PositionY = ?, ExpansionX = ?, ExpansionY = ?, RotationDegrees = ? where FeatureId = ?", updatedMld.PositionX, updatedMld.PositionY, updatedMld.ExpansionX, updatedMld.ExpansionY, updatedMld.RotationDegrees, updatedMld.FeatureId);
                    cn.Execute(@"update FeatureM set Locked = ? where FeatureId = ?", updatedMld.Locked, updatedMld.FeatureId);
                }

                var deletedMLDs = existingMLDs.Where(emld => !mappedLogicalDevices.Any(mld => mld.FeatureId == emld.FeatureId));
                foreach(var deletedMld in deletedMLDs)
                {
                    // Both rows are removed by FeatureId, the FeatureM row first.
                    cn.Execute(@"delete from FeatureM where FeatureId = ?", deletedMld.FeatureId);
                    cn.Execute(@"delete from MappedLogicalDeviceM where FeatureId = ?", deletedMld.FeatureId);
                }
            }
        }

        /// <summary>
        /// Returns the largest CapabilityId, or 0 when the table is empty, since Max on an empty
        /// sequence would throw. Example: ids 3, 9 and 4 give 9. Only the id column is selected, so
        /// every other property of the loaded rows keeps its default value.
        /// </summary>
        public int GetMaxCapabilityId()
        {
            using (var cn = GetConnection())
            {
                var capabilities = cn.Query<CapabilityM>(
                                    @"select CapabilityId from CapabilityM");
                return capabilities.Count() > 0 ?
                                                capabilities.Max(f => f.CapabilityId) :
                                                0;
            }
        }

        /// <summary>
        /// Same pattern as GetMaxCapabilityId, applied to ControllerM.ControllerId; an empty table
        /// gives 0.
        /// </summary>
        public int GetMaxControllerId()
        {
            using (var cn = GetConnection())
            {
                var controllers = cn.Query<ControllerM>(
                                    @"select ControllerId from ControllerM");
                return controllers.Count() > 0 ?
                                                controllers.Max(f => f.ControllerId) :
                                                0;
            }
        }

        /// <summary>
        /// Same pattern applied to ControllerNetM. InsertNewLocoControllerNets numbers new nets
        /// upward from this value.
        /// </summary>
        public int GetMaxControllerNetId()
        {
            using (var cn = GetConnection())
            {
                var controllerNets = cn.Query<ControllerNetM>(
                                    @"select ControllerNetId from ControllerNetM");
                return controllerNets.Count() > 0 ?
                                                controllerNets.Max(net => net.ControllerNetId) :
                                                0;
            }
        }

        /// <summary>
        /// Same pattern applied to LogicalDeviceM.LogicalDeviceId; an empty table gives 0.
        /// </summary>
        public int GetMaxLogicalDeviceId()
        {
            using (var cn = GetConnection())
            {
                var logicalDevices = cn.Query<LogicalDeviceM>(
                                    @"select LogicalDeviceId from LogicalDeviceM");
                return logicalDevices.Count() > 0 ?
                                            logicalDevices.Max(f => f.LogicalDeviceId) :
                                            0;
            }
        }

        /// <summary>
        /// Same pattern applied to RegionMapM.RegionMapId; an empty table gives 0.
        /// </summary>
        public int GetMaxRegionMapId()
        {
            using (var cn = GetConnection())
            {
                var regionMaps = cn.Query<RegionMapM>(
                                    @"select RegionMapId from RegionMapM");
                return regionMaps.Count() > 0 ?
                                            regionMaps.Max(f => f.RegionMapId) :
                                            0;
            }
        }

        /// <summary>
        /// Looks only at FeatureIds used by mapped devices, so the result can be lower than the
        /// largest FeatureId in FeatureM, which static features share. Example: mapped ids {2,5}
        /// plus a static feature 8 give 5.
        /// </summary>
        public int GetMaxMappedLogicalDeviceId()
        {
            using (var cn = GetConnection())
            {
                var mappedLogicalDevices = cn.Query<MappedLogicalDeviceM>("select FeatureId from MappedLogicalDeviceM");
                return mappedLogicalDevices.Count() > 0 ?
                                            mappedLogicalDevices.Max(f => f.FeatureId) :
                                            0;
            }
        }

        /// <summary>
        /// Reads FeatureM, which holds the ids of mapped devices and static features alike, so it
        /// returns the same value as GetMaxFeatureId.
        /// </summary>
        public int GetMaxStaticFeatureId()
        {
            using (var cn = GetConnection())
            {
                var features = cn.Query<FeatureM>("select FeatureId from FeatureM");
                return features.Count() > 0 ?
                                            features.Max(f => f.FeatureId) :
                                            0;
            }
        }

        /// <summary>
        /// Returns every capability type row.
        /// </summary>
        public IEnumerable<CapabilityTypeM> GetCapabilityTypes()
        {
            using(var cn = GetConnection())
            {
                var capTypes = cn.Query<CapabilityTypeM>(
                    @"select ct.* from CapabilityTypeM ct"
                    );

                return capTypes;
            }
        }

        /// <summary>
        /// Returns the controllers of one net without joining ControllerNetM, so the
        /// ControllerNetName column added by the parameterless overload is absent here.
        /// </summary>
        public IEnumerable<ControllerM> GetControllers(int controllerNetId)
        {
            using (var cn = GetConnection())
            {
                var controllers = cn.Query<ControllerM>(@"select ct.* from ControllerM ct where ct.ControllerNetId = ?", controllerNetId);

                return controllers;
            }
        }

        /// <summary>
        /// Returns every controller with its net's DisplayName aliased as ControllerNetName. The
        /// inner join leaves out controllers whose ControllerNetId has no ControllerNetM row.
        /// </summary>
        public IEnumerable<ControllerM> GetControllers()
        {
            using (var cn = GetConnection())
            {
                var controllers = cn.Query<ControllerM>(@"select ct.*, cn.DisplayName as ControllerNetName from ControllerM ct inner join ControllerNetM cn on cn.ControllerNetId = ct.ControllerNetId");

                return controllers;
            }
        }

        /// <summary>
        /// Inserts each passed controller with its own ControllerId. Existing rows are not checked
        /// or replaced, and no transaction groups the inserts.
        /// </summary>
        public void CreateControllers(IEnumerable<ControllerM> controllers)
        {
            using (var cn = GetConnection())
            {
                foreach(var controller in controllers)
                {
                    cn.Execute("insert into ControllerM (ControllerId, Product, IPAddress, MacAddress, SSid, DisplayName, ControllerNetId) values (?, ?, ?, ?, ?, ?, ?)", controller.ControllerId, controller.Product, controller.IPAddress, controller.MacAddress, controller.SSid, controller.DisplayName, controller.ControllerNetId);
                }  
            }
        }

        /// <summary>
        /// Inserts one CapabilityM row per CapabilitySM item. The overload below runs the same
        /// insert for CapabilityM items.
        /// </summary>
        public void CreateCapabilities(IEnumerable<CapabilitySM> capabilities)
        {
            using (var cn = GetConnection())
            {
                foreach (var cap in capabilities)
                {
                    cn.Execute("insert into CapabilityM (CapabilityId, ControllerId, ControllerChannel, CapabilityTypeId) values (?, ?, ?, ?)", cap.CapabilityId, cap.ControllerId, cap.ControllerChannel, cap.CapabilityTypeId);
                }
            }
        }

        public void CreateCapabilities(IEnumerable<CapabilityM> capabilities)
        {
            using (var cn = GetConnection())
            {
                foreach (var cap in capabilities)
                {
                    cn.Execute("insert into CapabilityM (CapabilityId, ControllerId, ControllerChannel, CapabilityTypeId) values (?, ?, ?, ?)", cap.CapabilityId, cap.ControllerId, cap.ControllerChannel, cap.CapabilityTypeId);
                }
            }
        }

        /// <summary>
        /// Returns the capabilities of one controller with their type columns plus the controller's
        /// MAC address and SSid. The inner joins drop rows whose capability type or controller row
        /// is missing.
        /// </summary>
        public IEnumerable<CapabilityVM> GetCapabilities(int controllerId)
        {
            using (var cn = GetConnection())
            {
                var capabilities = cn.Query<CapabilityVM>(@"select cb.*, ct.*, cr.MacAddress, cr.SSid from CapabilityM cb 
inner join CapabilityTypeM ct on ct.CapabilityTypeId = cb.CapabilityTypeId 
inner join ControllerM cr on cr.ControllerId = cb.ControllerId where cb.ControllerId = ?", controllerId);

                return capabilities;
            }
        }

        /// <summary>
        /// Returns the device merged with its type row, or null when no device has this id or its
        /// type row is missing.
        /// </summary>
        public LogicalDeviceConfigureVM GetLogicalDeviceConfig(int selectedLogicalDeviceId)
        {
            using(var cn = GetConnection())
            {
                var logicalDevice = cn.Query<LogicalDeviceConfigureVM>("select ld.*, ldt.* from LogicalDeviceM ld inner join LogicalDeviceTypeM ldt on ldt.LogicalDeviceTypeId = ld.LogicalDeviceTypeId where ld.LogicalDeviceId = ?", selectedLogicalDeviceId);

                return logicalDevice.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns one row for each control defined for the device's type. The left join keeps a
        /// control that has no usable mapping; its controller, channel and command columns then
        /// come back null. A mapping only counts when the mapped controller has a CapabilityM row
        /// on the mapped channel whose capability type is allowed for that control. If several
        /// allowed types match, the control can appear more than once.
        /// </summary>
        public IEnumerable<LogicalDeviceControlConfigVM> GetLogicalDeviceControls(int selectedLogicalDeviceId)
        {
            using(var cn = GetConnection())
            {
                var logicalDeviceControls = cn.Query<LogicalDeviceControlConfigVM>(
                    @"select ld.LogicalDeviceId, ldtc.LogicalDeviceTypeControlId, ldtc.ControlDisplayName, mapping.ControllerId, mapping.DisplayName, mapping.ControllerDisplayName, mapping.IPAddress as ControllerIPAddress, mapping.MacAddress, mapping.Channel, mapping.Command as CapabilityCommand, mapping.SettingsCommand as CapabilitySettingsCommand from LogicalDeviceTypeControlM ldtc 
inner join LogicalDeviceM ld on ld.LogicalDeviceTypeId = ldtc.LogicalDeviceTypeId
left join
( select ct.DisplayName as ControllerDisplayName, * from LogicalDeviceTypeControlCapabilityM ldtcc 
inner join LogicalDeviceControlMappingM ldcm on ldcm.LogicalDeviceTypeControlId = ldtcc.LogicalDeviceTypeControlId 
inner join CapabilityTypeM cat on cat.CapabilityTypeId = ldtcc.CapabilityTypeId 
inner join ControllerM ct on ct.ControllerId = ldcm.ControllerId 
inner join CapabilityM c on c.ControllerId = ct.ControllerId and c.capabilityTypeId = ldtcc.capabilityTypeId and c.ControllerChannel = ldcm.Channel
 ) mapping on mapping.LogicalDeviceId = ld.LogicalDeviceId
and mapping.LogicalDeviceTypeControlId = ldtc.LogicalDeviceTypeControlId
where ld.LogicalDeviceId = ? "
, selectedLogicalDeviceId);

                return logicalDeviceControls;
            }
        }

        /// <summary>
        /// Lists capabilities on controllers of one net whose capability type is allowed for the
        /// given type control, as candidates for that control of that device. Unless
        /// allowDuplicates is true, a capability is hidden when a mapping on the same controller
        /// and channel, for a control allowing the same type, belongs to another device or control.
        /// Example: if device 5's control 2 maps controller 3 channel 1, that capability still
        /// appears for device 5 control 2 but not for device 6 control 2.
        /// </summary>
        public IEnumerable<CapabilityVM> GetAvailableCapabilities(int logicalDeviceId, int logicalDeviceTypeControlId, int controllerNetId, bool allowDuplicates = false)
        {
            using(var cn = GetConnection())
            {
                // The arguments fill the placeholders in order: allowDuplicates first, then the
                // device id and control id inside the not-exists test, then the control id again
                // and the net id for the outer filter. sqlite-net binds the bool as 1 or 0, so
                // true makes the first test pass for every row.
                var availableCapabilities = cn.Query<CapabilityVM>(@"select cb.*, ct.*, ct.IPAddress as ControllerIPAddress, cbt.Command, cbt.SettingsCommand from CapabilityM cb inner join ControllerM ct on ct.ControllerId = cb.controllerId
inner join CapabilityTypeM cbt on cbt.CapabilityTypeId = cb.CapabilityTypeId
inner join LogicalDeviceTypeControlCapabilityM ldtcc on ldtcc.CapabilityTypeId = cb.CapabilityTypeId 
where (? or not exists(select ldcm.LogicalDeviceId from LogicalDeviceControlMappingM ldcm inner join LogicalDeviceTypeControlCapabilityM ldtcc2 on ldtcc2.LogicalDeviceTypeControlId = ldcm.LogicalDeviceTypeControlId where ldcm.ControllerId = ct.ControllerId and ldcm.Channel = cb.ControllerChannel and ldtcc2.CapabilityTypeId = ldtcc.CapabilityTypeId and (ldcm.LogicalDeviceId <> ? or ldcm.LogicalDeviceTypeControlId <> ?))) and ldtcc.LogicalDeviceTypeControlId = ? and ct.ControllerNetId = ?", allowDuplicates, logicalDeviceId, logicalDeviceTypeControlId, logicalDeviceTypeControlId, controllerNetId);

                return availableCapabilities;
            }
        }

        /// <summary>
        /// Saves a configured device. Its type and name are updated, then each control in Controls
        /// either updates the existing mapping row for that control or inserts a new one. Stored
        /// mappings for controls missing from Controls are left as they are. Existing control ids
        /// are read once before any write, so a control inserted in the second loop is not updated
        /// again.
        /// </summary>
        public void UpdateLogicalDevice(LogicalDeviceConfigureVM selectedLogicalDevice)
        {
            using(var cn = GetConnection())
            {
                cn.Execute(@"update LogicalDeviceM set LogicalDeviceTypeId = ?, LogicalDeviceName = ? where LogicalDeviceId = ?", selectedLogicalDevice.LogicalDeviceTypeId, selectedLogicalDevice.LogicalDeviceName, selectedLogicalDevice.LogicalDeviceId);
                var logicalDeviceControlMappings = cn.Query<LogicalDeviceControlMappingM>(@"select ldcm.LogicalDeviceTypeControlId from LogicalDeviceControlMappingM ldcm where LogicalDeviceId = ?", selectedLogicalDevice.LogicalDeviceId);

                // Membership is tested by LogicalDeviceTypeControlId alone. The update matches on
                // each control's own LogicalDeviceId, so it only changes a row when that id equals
                // the saved device's id.
                foreach (var ldc in selectedLogicalDevice.Controls.Where(cr => logicalDeviceControlMappings.Select(ldcm => ldcm.LogicalDeviceTypeControlId).Contains((int)cr.LogicalDeviceTypeControlId)))
                {
                    cn.Execute(@"update LogicalDeviceControlMappingM set ControllerId = ?, Channel = ? where LogicalDeviceId = ? and LogicalDeviceTypeControlId = ?", ldc.ControllerId, ldc.Channel, ldc.LogicalDeviceId, ldc.LogicalDeviceTypeControlId);
                }

                // Controls whose type control id has no stored mapping for this device get a new
                // mapping row with their controller and channel.
                foreach (var ldc in selectedLogicalDevice.Controls.Where(cr => !logicalDeviceControlMappings.Select(ldcm => ldcm.LogicalDeviceTypeControlId).Contains((int)cr.LogicalDeviceTypeControlId)))
                {
                    cn.Execute(@"insert into LogicalDeviceControlMappingM (LogicalDeviceId, LogicalDeviceTypeControlId, ControllerId, Channel) values (?, ?, ?, ?)",
                        ldc.LogicalDeviceId, ldc.LogicalDeviceTypeControlId, ldc.ControllerId, ldc.Channel);
                }
            }
        }

        /// <summary>
        /// Returns the states defined for one device type.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeStateVM> GetLogicalDeviceTypeStates(int logicalDeviceTypeId)
        {
            using(var cn = GetConnection())
            {
                var logicalDeviceTypeStates = cn.Query<LogicalDeviceTypeStateVM>(@"select ldts.* from LogicalDeviceTypeStateM ldts where ldts.LogicalDeviceTypeId = ?", logicalDeviceTypeId);
                return logicalDeviceTypeStates;
            }
        }

        /// <summary>
        /// Returns the attribute values set for one state of one device type.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeStateAttributeValueM> GetLogicalDeviceTypeStateAttributeValues(int logicalDeviceTypeId, int logicalDeviceTypeStateId)
        {
            using (var cn = GetConnection())
            {
                var logicalDeviceTypeStateAttributeValues = cn.Query<LogicalDeviceTypeStateAttributeValueM>(@"select ldtsav.* from LogicalDeviceTypeStateAttributeValueM ldtsav where ldtsav.LogicalDeviceTypeId = ? and ldtsav.LogicalDeviceTypeStateId = ?", logicalDeviceTypeId, logicalDeviceTypeStateId);
                return logicalDeviceTypeStateAttributeValues;
            }
        }

        /// <summary>
        /// Returns the connect rows defined for one state of one device type.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeStateConnectM> GetLogicalDeviceTypeStateConnects(int logicalDeviceTypeId, int logicalDeviceTypeStateId)
        {
            using (var cn = GetConnection())
            {
                var logicalDeviceTypeStateConnects = cn.Query<LogicalDeviceTypeStateConnectM>(@"select ldtsc.* from LogicalDeviceTypeStateConnectM ldtsc where ldtsc.LogicalDeviceTypeId = ? and ldtsc.LogicalDeviceTypeStateId = ?", logicalDeviceTypeId, logicalDeviceTypeStateId);
                return logicalDeviceTypeStateConnects;
            }
        }

        /// <summary>
        /// Returns the transitions that start from the given state of the type, matched on
        /// LogicalDeviceTypeBeginStateId.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeStateTransitionM> GetLogicalDeviceTypeStateTransitions(int logicalDeviceTypeId, int logicalDeviceTypeStateId)
        {
            using(var cn = GetConnection())
            {
                var logicalDeviceTypeStateTransitions = cn.Query<LogicalDeviceTypeStateTransitionM>(
                    @"select ldtst.* from LogicalDeviceTypeStateTransitionM ldtst where ldtst.LogicalDeviceTypeId = ? and ldtst.LogicalDeviceTypeBeginStateId = ?", logicalDeviceTypeId, logicalDeviceTypeStateId);
                return logicalDeviceTypeStateTransitions;
            }
        }

        /// <summary>
        /// Runs the same control-mapping query as GetLogicalDeviceControls, without the
        /// ControllerDisplayName column. It returns the LogicalDeviceControlConfigVM rows through
        /// the LogicalDeviceControlVM sequence type.
        /// </summary>
        public IEnumerable<LogicalDeviceControlVM> GetMappedLogicalDeviceControls(int logicalDeviceId)
        {
            using(var cn = GetConnection())
            {
                var logicalDeviceControls = cn.Query<LogicalDeviceControlConfigVM>(
                    @"select ld.LogicalDeviceId, ldtc.LogicalDeviceTypeControlId, ldtc.ControlDisplayName, mapping.ControllerId, mapping.DisplayName, mapping.IPAddress as ControllerIPAddress, mapping.MacAddress, mapping.Channel, mapping.Command as CapabilityCommand, mapping.SettingsCommand as CapabilitySettingsCommand from LogicalDeviceTypeControlM ldtc 
inner join LogicalDeviceM ld on ld.LogicalDeviceTypeId = ldtc.LogicalDeviceTypeId
left join
( select * from LogicalDeviceTypeControlCapabilityM ldtcc 
inner join LogicalDeviceControlMappingM ldcm on ldcm.LogicalDeviceTypeControlId = ldtcc.LogicalDeviceTypeControlId 
inner join CapabilityTypeM cat on cat.CapabilityTypeId = ldtcc.CapabilityTypeId 
inner join ControllerM ct on ct.ControllerId = ldcm.ControllerId 
inner join CapabilityM c on c.ControllerId = ct.ControllerId and c.capabilityTypeId = ldtcc.capabilityTypeId and c.ControllerChannel = ldcm.Channel
 ) mapping on mapping.LogicalDeviceId = ld.LogicalDeviceId
and mapping.LogicalDeviceTypeControlId = ldtc.LogicalDeviceTypeControlId
where ld.LogicalDeviceId = ? "
, logicalDeviceId);

                return logicalDeviceControls;
            }
        }

        /// <summary>
        /// Returns the attribute links of one type control. The device-type attribute's name and
        /// type and the capability attribute's name are added under aliased column names. Links
        /// whose attribute rows are missing are dropped by the inner joins.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeControlAttributeMappingVM> GetCapabilityAttributeMappings(int logicalDeviceTypeControlId)
        {
            using(var cn = GetConnection())
            {
                var mappings = cn.Query<LogicalDeviceTypeControlAttributeMappingVM>(
                    @"select ldtca.*, ldta.AttributeName as LogicalDeviceAttributeName, ldta.AttributeType as LogicalDeviceAttributeType, ctam.AttributeName as CapabilityAttributeName 
 from LogicalDeviceTypeControlAttributeM ldtca 
inner join LogicalDeviceTypeAttributeM ldta on ldta.LogicalDeviceTypeAttributeId = ldtca.LogicalDeviceTypeAttributeId
inner join CapabilityTypeAttributeM ctam on ctam.CapabilityTypeAttributeId = ldtca.CapabilityTypeAttributeId
where ldtca.LogicalDeviceTypeControlId = ?", logicalDeviceTypeControlId);

                return mappings;
            }
        }

        /// <summary>
        /// Returns all capability type attributes. The plain getters that follow do the same for
        /// their own tables.
        /// </summary>
        public IEnumerable<CapabilityTypeAttributeM> GetCapabilityTypeAttributes()
        {
            using (var cn = GetConnection())
            {
                var cbatts = cn.Query<CapabilityTypeAttributeM>(@"select * from CapabilityTypeAttributeM");

                return cbatts;
            }
        }

        public IEnumerable<LogicalDeviceTypeM> GetLogicalDeviceTypes()
        {
            using (var cn = GetConnection())
            {
                var types = cn.Query<LogicalDeviceTypeM>(@"select * from LogicalDeviceTypeM");

                return types;
            }
        }

        public IEnumerable<LogicalDeviceTypeControlM> GetLogicalDeviceTypeControls()
        {
            using (var cn = GetConnection())
            {
                var controls = cn.Query<LogicalDeviceTypeControlM>(@"select * from LogicalDeviceTypeControlM");

                return controls;
            }
        }

        public IEnumerable<LogicalDeviceTypeControlAttributeM> GetLogicalDeviceTypeControlAttributes()
        {
            using (var cn = GetConnection())
            {
                var controlAttributes = cn.Query<LogicalDeviceTypeControlAttributeM>(@"select * from LogicalDeviceTypeControlAttributeM");

                return controlAttributes;
            }
        }

        public IEnumerable<LogicalDeviceTypeControlCapabilityM> GetLogicalDeviceTypeControlCapabilities()
        {
            using (var cn = GetConnection())
            {
                var controlCapabilities = cn.Query<LogicalDeviceTypeControlCapabilityM>(@"select * from LogicalDeviceTypeControlCapabilityM");

                return controlCapabilities;
            }
        }

        public IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes()
        {
            using (var cn = GetConnection())
            {
                var attributes = cn.Query<LogicalDeviceTypeAttributeM>(@"select * from LogicalDeviceTypeAttributeM");

                return attributes;
            }
        }

        public IEnumerable<LogicalDeviceTypeStateM> GetLogicalDeviceTypeStates()
        {
            using (var cn = GetConnection())
            {
                var states = cn.Query<LogicalDeviceTypeStateM>(@"select * from LogicalDeviceTypeStateM");

                return states;
            }
        }

        /// <summary>
        /// Replaces the whole CapabilityTypeM table with the passed set: after the delete the table
        /// holds exactly the inserted rows, so an empty set leaves it empty. The delete and inserts
        /// are separate statements without a transaction, so an insert that throws leaves only the
        /// rows inserted before it. The Create methods below that start with a delete work the same
        /// way.
        /// </summary>
        public void CreateCapabilityTypes(IEnumerable<CapabilityTypeM> capabilitiesTypes)
        {
            using(var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from CapabilityTypeM");

                foreach(var capabilityType in capabilitiesTypes)
                {
                    cn.Execute("insert into CapabilityTypeM (CapabilityTypeId, DisplayName, Command, SettingsCommand) values (?,?,?,?)",
                        capabilityType.CapabilityTypeId, capabilityType.DisplayName, capabilityType.Command, capabilityType.SettingsCommand);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to CapabilityTypeAttributeM.
        /// </summary>
        public void CreateCapabilityTypeAttributes(IEnumerable<CapabilityTypeAttributeM> capabilityTypeAttributes)
        {
            using (var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from CapabilityTypeAttributeM");

                foreach (var capabilityTypeAttribute in capabilityTypeAttributes)
                {
                    cn.Execute("insert into CapabilityTypeAttributeM (CapabilityTypeAttributeId, CapabilityTypeId, AttributeName, AttributeType) values (?,?,?,?)",
                        capabilityTypeAttribute.CapabilityTypeAttributeId, capabilityTypeAttribute.CapabilityTypeId, capabilityTypeAttribute.AttributeName, capabilityTypeAttribute.AttributeType);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to LogicalDeviceTypeM, including each type's Assembly
        /// and ConfigurationImage values.
        /// </summary>
        public void CreateLogicalDeviceTypes(IEnumerable<LogicalDeviceTypeM> logicalDeviceTypes)
        {
            using(var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from LogicalDeviceTypeM");

                foreach(var logicalDeviceType in logicalDeviceTypes)
                {
                    cn.Execute("insert into LogicalDeviceTypeM (LogicalDeviceTypeId, LogicalDeviceCategoryId, LogicalDeviceTypeName, RepresentationType, Assembly, ConfigurationImage) values (?,?,?,?,?,?)",
                        logicalDeviceType.LogicalDeviceTypeId, logicalDeviceType.LogicalDeviceCategoryId, logicalDeviceType.LogicalDeviceTypeName, logicalDeviceType.RepresentationType, logicalDeviceType.Assembly, logicalDeviceType.ConfigurationImage);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to LogicalDeviceTypeControlM.
        /// </summary>
        public void CreateLogicalDeviceTypeControls(IEnumerable<LogicalDeviceTypeControlM> logicalDeviceTypeControls)
        {
            using(var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from LogicalDeviceTypeControlM");

                foreach(var logicalDeviceTypeControl in logicalDeviceTypeControls)
                {
                    cn.Execute("insert into LogicalDeviceTypeControlM (LogicalDeviceTypeControlId, ControlDisplayName, LogicalDeviceTypeId) values (?,?,?)",
                        logicalDeviceTypeControl.LogicalDeviceTypeControlId, logicalDeviceTypeControl.ControlDisplayName, logicalDeviceTypeControl.LogicalDeviceTypeId);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to the links between type controls, device-type
        /// attributes and capability type attributes.
        /// </summary>
        public void CreateLogicalDeviceTypeControlAttributes(IEnumerable<LogicalDeviceTypeControlAttributeM> logicalDeviceTypeControlAttributes)
        {
            using (var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from LogicalDeviceTypeControlAttributeM");

                foreach (var logicalDeviceTypeControlAttribute in logicalDeviceTypeControlAttributes)
                {
                    cn.Execute("insert into LogicalDeviceTypeControlAttributeM (LogicalDeviceTypeControlId, LogicalDeviceTypeAttributeId, CapabilityTypeAttributeId) " +
                        "values (?,?,?)",
                        logicalDeviceTypeControlAttribute.LogicalDeviceTypeControlId, logicalDeviceTypeControlAttribute.LogicalDeviceTypeAttributeId, logicalDeviceTypeControlAttribute.CapabilityTypeAttributeId);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to the allowed capability types of each type control,
        /// which GetAvailableCapabilities and the control-mapping queries join against.
        /// </summary>
        public void CreateLogicalDeviceTypeControlCapabilities(IEnumerable<LogicalDeviceTypeControlCapabilityM> logicalDeviceTypeControlCapabilities)
        {
            using (var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from LogicalDeviceTypeControlCapabilityM");

                foreach (var logicalDeviceTypeControlCapability in logicalDeviceTypeControlCapabilities)
                {
                    cn.Execute("insert into LogicalDeviceTypeControlCapabilityM (LogicalDeviceTypeId, LogicalDeviceTypeControlId, CapabilityTypeId) " +
                        "values (?,?,?)",
                        logicalDeviceTypeControlCapability.LogicalDeviceTypeId, logicalDeviceTypeControlCapability.LogicalDeviceTypeControlId, logicalDeviceTypeControlCapability.CapabilityTypeId);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to LogicalDeviceTypeAttributeM.
        /// </summary>
        public void CreateLogicalDeviceTypeAttributes(IEnumerable<LogicalDeviceTypeAttributeM> logicalDeviceTypeAttributes)
        {
            using(var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from LogicalDeviceTypeAttributeM");

                foreach(var logicalDeviceTypeAttribute in logicalDeviceTypeAttributes)
                {
                    cn.Execute("insert into LogicalDeviceTypeAttributeM (LogicalDeviceTypeAttributeId, LogicalDeviceTypeId, AttributeName, AttributeType) values (?,?,?,?)",
                        logicalDeviceTypeAttribute.LogicalDeviceTypeAttributeId, logicalDeviceTypeAttribute.LogicalDeviceTypeId, logicalDeviceTypeAttribute.AttributeName, logicalDeviceTypeAttribute.AttributeType);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to LogicalDeviceTypeStateM.
        /// </summary>
        public void CreateLogicalDeviceTypeStates(IEnumerable<LogicalDeviceTypeStateM> logicalDeviceTypeStates)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("delete from LogicalDeviceTypeStateM");

                foreach(var logicalDeviceTypeState in logicalDeviceTypeStates)
                {
                    cn.Execute("insert into LogicalDeviceTypeStateM (LogicalDeviceTypeStateId, LogicalDeviceTypeId, StateName) values (?,?,?)",
                        logicalDeviceTypeState.LogicalDeviceTypeStateId, logicalDeviceTypeState.LogicalDeviceTypeId, logicalDeviceTypeState.StateName);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to state transitions; each row stores a begin state,
        /// an end state and a TapFunction for one device type.
        /// </summary>
        public void CreateLogicalDeviceTypeStateTransitions(IEnumerable<LogicalDeviceTypeStateTransitionM> logicalDeviceTypeStateTransitions)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("delete from LogicalDeviceTypeStateTransitionM");

                foreach (var logicalDeviceTypeStateTransition in logicalDeviceTypeStateTransitions)
                {
                    cn.Execute("insert into LogicalDeviceTypeStateTransitionM (LogicalDeviceTypeBeginStateId, LogicalDeviceTypeEndStateId, TapFunction, LogicalDeviceTypeId) " + 
                        "values (?,?,?,?)",
                        logicalDeviceTypeStateTransition.LogicalDeviceTypeBeginStateId, logicalDeviceTypeStateTransition.LogicalDeviceTypeEndStateId, logicalDeviceTypeStateTransition.TapFunction, logicalDeviceTypeStateTransition.LogicalDeviceTypeId);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to per-state attribute values.
        /// </summary>
        public void CreateLogicalDeviceTypeStateAttributeValues(IEnumerable<LogicalDeviceTypeStateAttributeValueM> logicalDeviceTypeStateAttributeValues)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("delete from LogicalDeviceTypeStateAttributeValueM");

                foreach (var logicalDeviceTypeStateAttributeValue in logicalDeviceTypeStateAttributeValues)
                {
                    cn.Execute("insert into LogicalDeviceTypeStateAttributeValueM (LogicalDeviceTypeId, LogicalDeviceTypeStateId, LogicalDeviceTypeAttributeId, RawValue) " +
                        "values (?,?,?,?)",
                        logicalDeviceTypeStateAttributeValue.LogicalDeviceTypeId, logicalDeviceTypeStateAttributeValue.LogicalDeviceTypeStateId, logicalDeviceTypeStateAttributeValue.LogicalDeviceTypeAttributeId, logicalDeviceTypeStateAttributeValue.RawValue);
                }
            }
        }

        /// <summary>
        /// Inserts one map with the caller's RegionMapId. CreateRegionMapSM below does the same
        /// from a RegionMapSM.
        /// </summary>
        public void CreateRegionMap(RegionMapM newRegionMap)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("insert into RegionMapM (RegionMapId, RegionName) " +
                    "values (?,?)",
                    newRegionMap.RegionMapId, newRegionMap.RegionName);
            }
        }

        /// <summary>
        /// Renames a map; an id with no row changes nothing.
        /// </summary>
        public void UpdateRegionMap(RegionMapVM selectedMap)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("update RegionMapM set RegionName = ? where RegionMapId = ?", selectedMap.RegionName, selectedMap.RegionMapId);
            }
        }

        public void CreateRegionMapSM(RegionMapSM newRegionMap)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("insert into RegionMapM (RegionMapId, RegionName) " +
                    "values (?,?)",
                    newRegionMap.RegionMapId, newRegionMap.RegionName);
            }
        }

        /// <summary>
        /// Inserts one device with all five columns taken from the model, including its StateId and
        /// the LogicalDeviceKey that GetLogicalDeviceByKey searches.
        /// </summary>
        public void CreateLogicalDevice(LogicalDeviceM logicalDeviceM)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("insert into LogicalDeviceM (LogicalDeviceId, LogicalDeviceName, LogicalDeviceKey, LogicalDeviceTypeId, StateId) " +
                    "values (?,?,?,?,?)",
                    logicalDeviceM.LogicalDeviceId, logicalDeviceM.LogicalDeviceName, logicalDeviceM.LogicalDeviceKey, logicalDeviceM.LogicalDeviceTypeId, logicalDeviceM.StateId);
            }
        }

        /// <summary>
        /// Returns only the attribute definitions of one device type.
        /// </summary>
        public IEnumerable<LogicalDeviceTypeAttributeM> GetLogicalDeviceTypeAttributes(int logicalDeviceTypeId)
        {
            using(var cn = GetConnection())
            {
                var attributes = cn.Query<LogicalDeviceTypeAttributeM>(@"select * from LogicalDeviceTypeAttributeM ldta where ldta.LogicalDeviceTypeId = ?", logicalDeviceTypeId);

                return attributes;
            }
        }

        public void CreateLogicalDeviceAttribute(LogicalDeviceAttributeM logicalDeviceAttribute)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("insert into LogicalDeviceAttributeM (LogicalDeviceId, LogicalDeviceTypeAttributeId, RawValue) values (?,?,?)", logicalDeviceAttribute.LogicalDeviceId, logicalDeviceAttribute.LogicalDeviceTypeAttributeId, logicalDeviceAttribute.RawValue);
            }
        }

        /// <summary>
        /// Inserts each device with StateId fixed at 1 rather than taken from the input.
        /// UpdateLogicalDevice(LogicalDeviceSM) resets StateId to the same value.
        /// </summary>
        public void CreateLogicalDevices(IEnumerable<LogicalDeviceSM> logicalDevices)
        {
            using (var cn = GetConnection())
            {
                foreach(var logicalDevice in logicalDevices)
                {
                    cn.Execute("insert into LogicalDeviceM (LogicalDeviceId, LogicalDeviceName, LogicalDeviceKey, LogicalDeviceTypeId, StateId) values (?,?,?,?,?)", logicalDevice.LogicalDeviceId, logicalDevice.LogicalDeviceName, logicalDevice.LogicalDeviceKey, logicalDevice.LogicalDeviceTypeId, 1);
                }
            }
        }

        /// <summary>
        /// Inserts one attribute value row per item, without checking for existing rows.
        /// </summary>
        public void CreateLogicalDeviceAttributes(IEnumerable<LogicalDeviceAttributeSM> attributes)
        {
            using (var cn = GetConnection())
            {
                foreach(var attribute in attributes)
                {
                    cn.Execute("insert into LogicalDeviceAttributeM (LogicalDeviceId, LogicalDeviceTypeAttributeId, RawValue) values (?,?,?)", attribute.LogicalDeviceId, attribute.LogicalDeviceTypeAttributeId, attribute.RawValue);
                }
            }
        }

        /// <summary>
        /// Inserts one mapping row per item, without checking for existing rows.
        /// </summary>
        public void CreateLogicalDeviceControlMappings(IEnumerable<LogicalDeviceControlMappingSM> controlMappings)
        {
            using (var cn = GetConnection())
            {
                foreach (var controlMapping in controlMappings)
                {
                    cn.Execute("insert into LogicalDeviceControlMappingM (LogicalDeviceId, LogicalDeviceTypeControlId, ControllerId, Channel) values (?,?,?,?)", controlMapping.LogicalDeviceId, controlMapping.LogicalDeviceTypeControlId, controlMapping.ControllerId, controlMapping.Channel);
                }
            }
        }

        /// <summary>
        /// Sets the type of every device whose LogicalDeviceName equals the item's name. Devices
        /// that share a name all change, and a name with no row changes nothing.
        /// </summary>
        public void UpdateLogicalDevices(IEnumerable<LogicalDeviceSM> logicalDevices)
        {
            using(var cn = GetConnection())
            {
                foreach(var logicalDevice in logicalDevices)
                {
                    cn.Execute("update LogicalDeviceM set LogicalDeviceTypeId = ? where LogicalDeviceName = ?", logicalDevice.LogicalDeviceTypeId, logicalDevice.LogicalDeviceName);
                }
            }
        }

        /// <summary>
        /// Overwrites only existing rows matched by device and type attribute; items without a row
        /// are not inserted.
        /// </summary>
        public void UpdateLogicalDeviceAttributes(IEnumerable<LogicalDeviceAttributeSM> attributes)
        {
            using(var cn = GetConnection())
            {
                foreach(var attribute in attributes)
                {
                    cn.Execute("update LogicalDeviceAttributeM set RawValue = ? where LogicalDeviceId = ? and LogicalDeviceTypeAttributeId = ?", attribute.RawValue, attribute.LogicalDeviceId, attribute.LogicalDeviceTypeAttributeId);
                }
            }
        }

        /// <summary>
        /// Overwrites controller and channel only on existing rows matched by device and type
        /// control; items without a row are not inserted.
        /// </summary>
        public void UpdateLogicalDeviceControlMappings(IEnumerable<LogicalDeviceControlMappingSM> controlMappings)
        {
            using(var cn = GetConnection())
            {
                foreach (var controlMapping in controlMappings)
                {
                    cn.Execute("update LogicalDeviceControlMappingM set ControllerId = ?, Channel = ? where LogicalDeviceId = ? and LogicalDeviceTypeControlId = ?",
                        controlMapping.ControllerId, controlMapping.Channel, controlMapping.LogicalDeviceId, controlMapping.LogicalDeviceTypeControlId);
                }
            }
        }

        /// <summary>
        /// Sets the device's StateId back to 1; nothing else from the passed item is written.
        /// </summary>
        public void UpdateLogicalDevice(LogicalDeviceSM logicalDevice)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("update LogicalDeviceM set StateId = ? where LogicalDeviceId = ?", 1, logicalDevice.LogicalDeviceId);
            }
        }

        /// <summary>
        /// Returns the map with this id, or null when none exists.
        /// </summary>
        public RegionMapM GetRegionMapM(int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var regionMap = cn.Query<RegionMapM>("select rm.* from RegionMapM rm where rm.RegionMapId = ?", regionMapId).FirstOrDefault();
                return regionMap;
            }
        }

        /// <summary>
        /// Looks a map up by name. When several maps share the name, the first row SQLite returns
        /// is used, and null comes back when none match.
        /// </summary>
        public RegionMapM GetRegionMapM(string regionName)
        {
            using (var cn = GetConnection())
            {
                var regionMap = cn.Query<RegionMapM>("select rm.* from RegionMapM rm where rm.RegionName = ?", regionName).FirstOrDefault();
                return regionMap;
            }
        }

        /// <summary>
        /// Finds a device by its LogicalDeviceKey, returning null when none matches.
        /// </summary>
        public LogicalDeviceM GetLogicalDeviceByKey(Guid logicalDeviceKey)
        {
            using(var cn = GetConnection())
            {
                var logicalDevice = cn.Query<LogicalDeviceM>("select ld.* from LogicalDeviceM ld where ld.LogicalDeviceKey = ?", logicalDeviceKey).FirstOrDefault();

                return logicalDevice;
            }
        }

        /// <summary>
        /// Adds a device to a map. The FeatureM row, with Locked set to false, is inserted first,
        /// then the placement row under the same FeatureId. There is no transaction, so a failing
        /// second insert leaves the FeatureM row behind.
        /// </summary>
        public void CreateMappedLogicalDevice(MappedLogicalDeviceSM mappedLogicalDevice)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("insert into FeatureM (FeatureId, RegionMapId, Locked) values (?,?,?)", mappedLogicalDevice.FeatureId, mappedLogicalDevice.RegionMapId, false);
                cn.Execute("insert into MappedLogicalDeviceM (FeatureId, LogicalDeviceId, PositionX, PositionY, ExpansionX, ExpansionY, RotationDegrees) values (?,?,?,?,?,?,?)",
                    mappedLogicalDevice.FeatureId, mappedLogicalDevice.LogicalDeviceId, mappedLogicalDevice.PositionX, mappedLogicalDevice.PositionY, mappedLogicalDevice.ExpansionX, mappedLogicalDevice.ExpansionY, mappedLogicalDevice.RotationDegrees);
            }
        }

        /// <summary>
        /// Same two-step insert as CreateMappedLogicalDevice: the FeatureM parent row with Locked
        /// false first, then the StaticFeatureM row with the same FeatureId.
        /// </summary>
        public void CreateStaticFeature(StaticFeatureSM staticFeature)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("insert into FeatureM (FeatureId, RegionMapId, Locked) values (?,?,?)", staticFeature.FeatureId, staticFeature.RegionMapId, false);
                cn.Execute("insert into StaticFeatureM (FeatureId, StartX, StartY, EndX, EndY, ZValue, Text, StaticFeatureType) values (?,?,?,?,?,?,?,?)", 
                    staticFeature.FeatureId, staticFeature.StartX, staticFeature.StartY, staticFeature.EndX, staticFeature.EndY, staticFeature.ZValue, staticFeature.Text, staticFeature.StaticFeatureType);
            }
        }

        public void DeleteRegionMap(int regionMapId)
        {
            using(var cn = GetConnection())
            {
                // Ids are materialised with ToArray before deleting. Child rows in
                // MappedLogicalDeviceM and StaticFeatureM go first, then the region's connects and
                // every FeatureM row of the region, and last the region itself.
                foreach(var featureId in cn.Query<FeatureM>(
                    @"select f.* from MappedLogicalDeviceM mld 
inner join FeatureM f on f.FeatureId = mld.FeatureId where f.RegionMapId = ?", regionMapId).Select(f => f.FeatureId).ToArray())
                {
                    cn.Execute(@"delete from MappedLogicalDeviceM where FeatureId = ?", featureId);
                }
                foreach (var featureId in cn.Query<FeatureM>(
                    @"select f.* from StaticFeatureM sf inner join FeatureM f on f.FeatureId = sf.FeatureId where f.RegionMapId = ?", regionMapId).Select(f => f.FeatureId).ToArray())
                {
                    cn.Execute(@"delete from StaticFeatureM where FeatureId = ?", featureId);
                }
                cn.Execute("delete from FeatureConnectM where RegionMapId = ?", regionMapId);
                cn.Execute(@"delete from FeatureM where RegionMapId = ?", regionMapId);
                cn.Execute("delete from RegionMapM where RegionMapId = ?", regionMapId);
            }
        }

        /// <summary>
        /// Returns the largest id across all features, mapped devices and static features together,
        /// or 0 when FeatureM is empty.
        /// </summary>
        public int GetMaxFeatureId()
        {
            using(var cn = GetConnection())
            {
                var features = cn.Query<FeatureM>("select featureId from FeatureM f");

                return features.Count() > 0 ?
                                            features.Max(f => f.FeatureId) :
                                            0;
            }
        }

        /// <summary>
        /// Replaces all type attachment rows with the passed array. A null array throws after the
        /// delete has already run, leaving the table empty.
        /// </summary>
        public void CreateLogicalDeviceTypeAttachmentValues(LogicalDeviceTypeAttachmentM[] standardLogicalDeviceTypeAttachmentValues)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("delete from LogicalDeviceTypeAttachmentM");
                foreach(var attachment in standardLogicalDeviceTypeAttachmentValues)
                {
                    cn.Execute("insert into LogicalDeviceTypeAttachmentM (LogicalDeviceTypeAttachmentId, LogicalDeviceTypeId, DisplayName) values (?,?,?)",
                        attachment.LogicalDeviceTypeAttachmentId, attachment.LogicalDeviceTypeId, attachment.DisplayName);
                }
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to the state connect rows, each linking a source and
        /// destination connect id for one state of a type.
        /// </summary>
        public void CreateLogicalDeviceTypeStateConnectValues(LogicalDeviceTypeStateConnectM[] standardLogicalDeviceTypeStateConnectValues)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("delete from LogicalDeviceTypeStateConnectM");
                foreach (var stateConnect in standardLogicalDeviceTypeStateConnectValues)
                {
                    cn.Execute("insert into LogicalDeviceTypeStateConnectM (LogicalDeviceTypeStateId, LogicalDeviceTypeId, LogicalDeviceTypeSourceConnectId, LogicalDeviceTypeDestConnectId) values (?,?,?,?)", 
                        stateConnect.LogicalDeviceTypeStateId, stateConnect.LogicalDeviceTypeId, stateConnect.LogicalDeviceTypeSourceConnectId, stateConnect.LogicalDeviceTypeDestConnectId);
                }
            }
        }

        /// <summary>
        /// Syncs the connects of one map with the passed set. A connect has no id of its own; it is
        /// identified by all five columns (map, source and destination feature, source and
        /// destination attachment). So there are no updates, only inserts of new tuples and deletes
        /// of stored tuples no longer passed. Example: with A→B stored and A→B plus B→C passed,
        /// only B→C is inserted; passing nothing deletes every connect of the map.
        /// </summary>
        public void UpdateFeatureConnects(IEnumerable<FeatureConnectM> featureConnects, int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var existingFCs = cn.Query<FeatureConnectM>("select fc.* from FeatureConnectM fc where fc.RegionMapId = ?", regionMapId);

                // A passed connect whose RegionMapId differs from regionMapId never matches a
                // stored row, so it is inserted under its own map id.
                var newFCs = featureConnects.Where(fc => !existingFCs.Any(efc => efc.RegionMapId == fc.RegionMapId && efc.SourceFeatureId == fc.SourceFeatureId && efc.DestFeatureId == fc.DestFeatureId && efc.SourceLogicalDeviceTypeAttachmentId == fc.SourceLogicalDeviceTypeAttachmentId && efc.DestLogicalDeviceTypeAttachmentId == fc.DestLogicalDeviceTypeAttachmentId));
                foreach (var newFC in newFCs)
                {
                    cn.Execute("insert into FeatureConnectM (RegionMapId, SourceFeatureId, DestFeatureId, SourceLogicalDeviceTypeAttachmentId,  DestLogicalDeviceTypeAttachmentId) values (?, ?, ?, ?, ?)",
                        newFC.RegionMapId, newFC.SourceFeatureId, newFC.DestFeatureId, newFC.SourceLogicalDeviceTypeAttachmentId, newFC.DestLogicalDeviceTypeAttachmentId);
                }

                // existingFCs is a list read before the inserts, so newly inserted connects are
                // never considered for deletion.
                var deletedFCs = existingFCs.Where(fc => !featureConnects.Any(efc => efc.RegionMapId == fc.RegionMapId && efc.SourceFeatureId == fc.SourceFeatureId && efc.DestFeatureId == fc.DestFeatureId && efc.SourceLogicalDeviceTypeAttachmentId == fc.SourceLogicalDeviceTypeAttachmentId && efc.DestLogicalDeviceTypeAttachmentId == fc.DestLogicalDeviceTypeAttachmentId));

                foreach (var deletedFC in deletedFCs)
                {
                    cn.Execute("delete from FeatureConnectM where RegionMapId = ? and SourceFeatureId = ? and DestFeatureId = ? and SourceLogicalDeviceTypeAttachmentId = ? and DestLogicalDeviceTypeAttachmentId = ?", 
                        deletedFC.RegionMapId, deletedFC.SourceFeatureId, deletedFC.DestFeatureId, deletedFC.SourceLogicalDeviceTypeAttachmentId, deletedFC.DestLogicalDeviceTypeAttachmentId);
                }
            }
        }

        /// <summary>
        /// Returns every connect stored for one map.
        /// </summary>
        public IEnumerable<FeatureConnectM> GetFeatureConnects(int regionMapId)
        {
            using (var cn = GetConnection())
            {
                var featureConnects = cn.Query<FeatureConnectM>(@"select fc.* from FeatureConnectM fc where fc.RegionMapId = ?", regionMapId);
                return featureConnects;
            }
        }

        /// <summary>
        /// Returns every controller net row.
        /// </summary>
        public IEnumerable<ControllerNetM> GetControllerNets()
        {
            using (var cn = GetConnection())
            {
                var controllerNets = cn.Query<ControllerNetM>("select cn.* from ControllerNetM cn");
                return controllerNets;
            }
        }

        /// <summary>
        /// Adds the passed nets whose SSID is not already stored, giving them consecutive ids above
        /// the current maximum. Nets with a known SSID are skipped, not updated. Example: with a
        /// stored maximum of 4, two new nets get ids 5 and 6. Two passed nets with the same new
        /// SSID are both inserted.
        /// </summary>
        public void InsertNewLocoControllerNets(IEnumerable<ControllerNetM> controllerNets)
        {
            // The maximum is read on its own connection before this method opens one, and the
            // lambda below captures it.
            int latestControllerNetId = GetMaxControllerNetId();

            using (var cn = GetConnection())
            {
                var existingControllerNets = cn.Table<ControllerNetM>().ToArray();

                // The Select is lazy and changes ControllerNetId on the caller's objects as it
                // runs. Ids are assigned only when InsertAll enumerates newNets, and enumerating
                // newNets a second time would assign fresh ids.
                var newNets = controllerNets.Where(net => !existingControllerNets.Any(ecn => ecn.SSID == net.SSID)).Select(net => { net.ControllerNetId = ++latestControllerNetId;  return net; });

                // The true argument makes sqlite-net run all the inserts in one transaction, so
                // either every new net is stored or none is.
                cn.InsertAll(newNets, true);    
            }
        }

        /// <summary>
        /// Returns every stored setting row.
        /// </summary>
        public IEnumerable<SettingM> GetSettings()
        {
            using (var cn = GetConnection())
            {
                var settings = cn.Query<SettingM>("select st.* from SettingM st");
                return settings;
            }
        }

        /// <summary>
        /// Same replace-all pattern, applied to CapabilityTypeTuningM, including each tuning's
        /// value type, limits and command.
        /// </summary>
        public void CreateCapabilityTypeTunings(IEnumerable<CapabilityTypeTuningM> capabilityTypeTunings)
        {
            using(var cn = GetConnection())
            {
                // first remove duplicates
                cn.Execute("delete from CapabilityTypeTuningM");

                foreach(var cptt in capabilityTypeTunings)
                {
                    cn.Execute("insert into CapabilityTypeTuningM (CapabilityTypeTuningId, CapabilityTypeId, DisplayName, TuningValueType, MaxCharacters, MinimumIntValue, MaximumIntValue, Command) values (?,?,?,?,?,?,?,?)",
                        cptt.CapabilityTypeTuningId, cptt.CapabilityTypeId, cptt.DisplayName, cptt.TuningValueType, cptt.MaxCharacters, cptt.MinimumIntValue, cptt.MaximumIntValue, cptt.Command);
                }
            }
        }

        /// <summary>
        /// Returns every tuning row.
        /// </summary>
        public IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings()
        {
            using(var cn = GetConnection())
            {
                var tunings = cn.Query<CapabilityTypeTuningM>("select ctt.* from CapabilityTypeTuningM ctt");
                return tunings;
            }
        }

        /// <summary>
        /// Returns only the tunings of one capability type.
        /// </summary>
        public IEnumerable<CapabilityTypeTuningM> GetCapabilityTypeTunings(int capabilityTypeId)
        {
            using (var cn = GetConnection())
            {
                var tunings = cn.Query<CapabilityTypeTuningM>("select ctt.* from CapabilityTypeTuningM ctt where ctt.CapabilityTypeId = ?", capabilityTypeId);
                return tunings;
            }
        }

        /// <summary>
        /// Writes scanned details onto existing controllers by ControllerId. A scanned controller
        /// with no stored row is not inserted, and ControllerNetId is not changed.
        /// </summary>
        public void UpdateControllersM(List<ControllerM> scannedControllers)
        {
            using (var cn = GetConnection())
            {
                foreach(var sc in scannedControllers)
                {
                    cn.Execute("update ControllerM set DisplayName = ?, Product = ?, IPAddress = ?, MacAddress = ?, SSid = ?, APSSID = ? where ControllerId = ?", sc.DisplayName, sc.Product, sc.IPAddress, sc.MacAddress, sc.SSid, sc.APSSID, sc.ControllerId);
                }
            }
        }

        /// <summary>
        /// Makes SettingM match the passed settings, keyed by DisplayName. Known names get their
        /// Value updated, unknown names are inserted, and stored names missing from the set are
        /// deleted. Example: stored {A,B} and passed {B,C} update B, insert C and delete A. An
        /// empty set deletes every setting.
        /// </summary>
        public void UpdateSettings(IEnumerable<SettingM> settings)
        {
            using(var cn = GetConnection())
            {
                // The stored rows are read once into a list and only projected lazily, so names
                // inserted below never appear in currentSettingsNames and are not deleted by the
                // last loop.
                var currentSettingsNames = cn.Query<SettingM>("select st.* from SettingM st").Select(st => st.DisplayName);
                var newSettingsNames = settings.Select(st => st.DisplayName);

                foreach(var setting in settings.Where(st => currentSettingsNames.Contains(st.DisplayName)))
                {
                    cn.Execute("update SettingM set Value = ? where DisplayName = ?", setting.Value, setting.DisplayName);
                }

                // If two passed settings share a new name, both are inserted, because the check
                // runs only against the stored names.
                foreach(var setting in settings.Where(st => !currentSettingsNames.Contains(st.DisplayName)))
                {
                    cn.Execute("insert into SettingM (DisplayName, Value) Values (? ,?)", setting.DisplayName, setting.Value);
                }

                foreach(var setting in currentSettingsNames.Where(stn => !newSettingsNames.Contains(stn)))
                {
                    cn.Execute("delete from SettingM where DisplayName = ?", setting);
                }
            }
        }

        /// <summary>
        /// Removes the ControllerNetM row with this id and nothing else.
        /// </summary>
        public void DeleteControllerNet(int controllerNetId)
        {
            using (var cn = GetConnection())
            {
                cn.Execute("delete from ControllerNetM where ControllerNetId = ?", controllerNetId);
            }
        }

        /// <summary>
        /// Deletes one device and everything stored under it. For each placement it removes the
        /// connects that start or end at that feature, then the FeatureM row. After that come the
        /// placement rows, control mappings and attribute values, and last the device row. The
        /// placements are collected with ToArray before any delete runs.
        /// </summary>
        public void DeleteLogicalDevice(int logicalDeviceId)
        {
            using(var cn = GetConnection())
            {
                var mlds = cn.Query<MappedLogicalDeviceM>("select * from MappedLogicalDeviceM where LogicalDeviceId = ?", logicalDeviceId).ToArray();
                foreach(var mld in mlds)
                {
                    // Connects in both directions are removed before the FeatureM row, so no
                    // connect still refers to the removed feature.
                    cn.Execute("delete from FeatureConnectM where SourceFeatureId = ?", mld.FeatureId);
                    cn.Execute("delete from FeatureConnectM where DestFeatureId = ?", mld.FeatureId);
                    cn.Execute("delete from FeatureM where FeatureId = ?", mld.FeatureId);
                }
                cn.Execute("delete from MappedLogicalDeviceM where LogicalDeviceId = ?", logicalDeviceId);
                cn.Execute("delete from LogicalDeviceControlMappingM where LogicalDeviceId = ?", logicalDeviceId);
                cn.Execute("delete from LogicalDeviceAttributeM where LogicalDeviceId = ?", logicalDeviceId);
                cn.Execute("delete from LogicalDeviceM where LogicalDeviceId = ?", logicalDeviceId);
            }
        }

        /// <summary>
        /// Does what DeleteLogicalDevice does, for every device at once, emptying
        /// MappedLogicalDeviceM, LogicalDeviceControlMappingM, LogicalDeviceAttributeM and
        /// LogicalDeviceM. Static features, their FeatureM rows, and connects that touch no
        /// placement are kept.
        /// </summary>
        public void ClearLogicalDevices()
        {
            using (var cn = GetConnection())
            {
                var mlds = cn.Query<MappedLogicalDeviceM>("select * from MappedLogicalDeviceM").ToArray();
                foreach (var mld in mlds)
                {
                    cn.Execute("delete from FeatureConnectM where SourceFeatureId = ?", mld.FeatureId);
                    cn.Execute("delete from FeatureConnectM where DestFeatureId = ?", mld.FeatureId);
                    cn.Execute("delete from FeatureM where FeatureId = ?", mld.FeatureId);
                }
                cn.Execute("delete from MappedLogicalDeviceM");
                cn.Execute("delete from LogicalDeviceControlMappingM");
                cn.Execute("delete from LogicalDeviceAttributeM");
                cn.Execute("delete from LogicalDeviceM");
            }
        }

        /// <summary>
        /// Overwrites every column except the id of each stored net matched by ControllerNetId,
        /// including Password. Nets without a row are not inserted.
        /// </summary>
        public void UpdateControllerNets(IEnumerable<ControllerNetM> controllerNets)
        {
            using(var cn = GetConnection())
            {
                foreach(var controllerNet in controllerNets)
                {
                    cn.Execute(@"update ControllerNetM set NetType = ?, DisplayName = ?, SSID = ?, Subnet1 = ?, Subnet2 = ?, Subnet3 = ?, StartIP = ?, EndIP = ?, Password = ? where ControllerNetId = ?",
                        controllerNet.NetType, controllerNet.DisplayName, controllerNet.SSID, controllerNet.Subnet1, controllerNet.Subnet2, controllerNet.Subnet3, controllerNet.StartIP, controllerNet.EndIP, controllerNet.Password, controllerNet.ControllerNetId);
                }
            }
        }

        /// <summary>
        /// Inserts one connect row from its five identifying values, without checking it against
        /// existing connects.
        /// </summary>
        public void CreateFeatureConnect(FeatureConnectSM featureConnect)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("insert into FeatureConnectM (RegionMapId, SourceFeatureId, DestFeatureId, SourceLogicalDeviceTypeAttachmentId,  DestLogicalDeviceTypeAttachmentId) values (?, ?, ?, ?, ?)",
                    featureConnect.RegionMapId, featureConnect.SourceFeatureId, featureConnect.DestFeatureId, featureConnect.SourceLogicalDeviceTypeAttachmentId, featureConnect.DestLogicalDeviceTypeAttachmentId);
            }
        }

        /// <summary>
        /// Removes the controller's control mappings and capabilities before the controller row
        /// itself, so no mapping or capability keeps pointing at the removed id.
        /// </summary>
        public void DeleteController(int controllerId)
        {
            using (var cn = GetConnection())
            {
                cn.Execute(@"Delete from LogicalDeviceControlMappingM where ControllerId = ?", controllerId);
                cn.Execute(@"Delete from CapabilityM where ControllerId = ?", controllerId);
                cn.Execute(@"Delete from ControllerM where ControllerId = ?", controllerId);
            }
        }

        /// <summary>
        /// Empties the three controller tables in the same child-first order;
        /// LogicalDeviceControlMappingM loses all its rows.
        /// </summary>
        public void ClearControllers()
        {
            using (var cn = GetConnection())
            {
                cn.Execute(@"Delete from LogicalDeviceControlMappingM");
                cn.Execute(@"Delete from CapabilityM");
                cn.Execute(@"Delete from ControllerM");
            }
        }

        /// <summary>
        /// Returns the highest stored VersionNumber, or null when the table has no rows. Only the
        /// version column is selected.
        /// </summary>
        public int? GetInstallVersion()
        {
            using (var cn = GetConnection())
            {
                var versions = cn.Query<InstallVersionM>("Select iv.VersionNumber from InstallVersionM iv");

                if(versions == null || !versions.Any())
                    return null;

                // Sorting descending and taking the first element picks the largest version; with
                // the single row UpdateInstallationVersion leaves, that row's value is returned.
                return  versions.OrderByDescending(iv => iv.VersionNumber).FirstOrDefault()?.VersionNumber;
            }
        }

        /// <summary>
        /// Leaves InstallVersionM with exactly one row holding currentDBVersion, so
        /// GetInstallVersion then returns that value.
        /// </summary>
        public void UpdateInstallationVersion(int currentDBVersion)
        {
            using(var cn = GetConnection())
            {
                cn.Execute("Delete from InstallVersionM");
                cn.Execute(@"Insert into InstallVersionM (VersionNumber) values (?)",currentDBVersion);
            }
        }
        /// <summary>
        /// Renames one controller; an unknown id changes no row.
        /// </summary>
        public void UpdateControllerName(int controllerId, string displayName)
        {
            using(var cn = GetConnection())
            {
                cn.Execute(@"Update ControllerM set DisplayName = ? where ControllerId = ?", displayName, controllerId);
            }
        }
    }
}
