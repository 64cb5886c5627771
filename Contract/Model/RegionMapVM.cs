/*
 * Holds a region map's features, their mapped logical devices and the connects between features,
 * and turns a tap on a group of features into device state changes. GroupTapped asks FindRoute for
 * a path from the first to the last tapped feature. FindRoute is a recursive search over Connects
 * that leaves a device feature only through attachments of states that also use the attachment it
 * entered by. GroupTapped then walks the path, picks a state for each device passed through, and
 * applies the picks only when every one was found. The two properties summarise
 * MappedCapabilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contract.Model
{
    public class RegionMapVM
    {
        public RegionMapVM()
        {
            // Only Tracks gets a default here. MappedCapabilities and Connects start null, and the
            // methods below read them, so they must be assigned before use.
            Tracks = new List<StaticFeatureM>();
        }

        public int RegionMapId { get; set; }
        public string RegionName { get; set; }
        public IEnumerable<StaticFeatureM> Tracks { get; set; }
        public IEnumerable<MappedLogicalDeviceVM> MappedCapabilities { get; set; }
        public IEnumerable<FeatureConnectM> Connects { get; set; }

        public void GroupTapped(IEnumerable<int> featureIds, bool isConnected)
        {
            // FindRoute returns a lazily concatenated sequence, and the loop below indexes it, so
            // it is turned into an array once.
            var route = FindRoute(featureIds)?
                .ToArray();

            if (route != null)
            {
                IEnumerable<LogicalDeviceTypeStateVM> states = null;
                MappedLogicalDeviceVM candidateMld = null;
                List<RouteActiveFeature> activeCandidates = new List<RouteActiveFeature>();

                // Each step leads into route[i].DestFeatureId. A device is entered on one step and
                // left on the next, so its state is narrowed over two steps. For a route (A→B),
                // (B→C) where only B is mapped: at i=0, B's states are filtered by the entry
                // attachment. At i=1, they are filtered by the exit attachment, and the first
                // match is recorded. The route's start feature is never looked up, and a device
                // entered on the last step is never left, so only features strictly inside the
                // route get a state.
                for (int i = 0; i < route.Length; i++)
                {
                    var nextMld = MappedCapabilities
                        .FirstOrDefault(mld => mld.FeatureId == route[i].DestFeatureId);

                    if (nextMld != null && candidateMld == null)
                        candidateMld = nextMld;

                    if (candidateMld != null)
                    {
                        if (states == null)
                        {
                            // ToArray runs the filter now, because the lambda captures the loop
                            // variable i and a deferred query would read route at a later index.
                            states = candidateMld.States
                                .Where(st => st.Connects.Any(ct =>
                                    ct.LogicalDeviceTypeSourceConnectId == route[i].DestAttachmentId ||
                                    ct.LogicalDeviceTypeDestConnectId == route[i].DestAttachmentId))
                                .ToArray();
                        }
                        else
                        {
                            // route[i].SourceAttachmentId lies on the candidate's feature, because
                            // every step starts where the previous one ended.
                            states = states
                                .Where(st => st.Connects.Any(ct =>
                                    ct.LogicalDeviceTypeSourceConnectId == route[i].SourceAttachmentId ||
                                    ct.LogicalDeviceTypeDestConnectId == route[i].SourceAttachmentId));

                            // The first state that uses both the entry and the exit attachment is
                            // taken. It is null when none does.
                            LogicalDeviceTypeStateVM requiredState = states.FirstOrDefault();

                            activeCandidates.Add(new RouteActiveFeature
                            {
                                ActiveFeature = candidateMld,
                                RequiredState = requiredState
                            });

                            // Clearing both lets the check below start a new candidate on this
                            // same step's destination, so back-to-back devices are each handled.
                            candidateMld = null;
                            states = null;
                        }
                    }

                    if (nextMld != null && states == null)
                    {
                        candidateMld = nextMld;
                        states = candidateMld.States
                            .Where(st => st.Connects.Any(ct =>
                                ct.LogicalDeviceTypeSourceConnectId == route[i].DestAttachmentId ||
                                ct.LogicalDeviceTypeDestConnectId == route[i].DestAttachmentId))
                            .ToArray();
                    }
                }

                // States are applied all or nothing: one device without a usable state cancels
                // every change. An empty list passes, and nothing is set.
                if (activeCandidates.All(afs => afs.RequiredState != null))
                {
                    foreach (var afs in activeCandidates)
                        afs.ActiveFeature.SetState(afs.RequiredState, isConnected, noAllied: false);
                }
            }
        }

        IEnumerable<RouteConnect> FindRoute(IEnumerable<int> featureIds)
        {
            // Only the first and last ids are used. An empty sequence gives 0 for both, and a
            // single id makes start and destination the same.
            int startFeatureId = featureIds.FirstOrDefault();
            int destId = featureIds.LastOrDefault();

            return FindRoute(startFeatureId, destId);
        }

        /// <summary>
        /// This is a depth-first search that returns the first path found, trying forward connects
        /// before backward ones, so the path is not necessarily the shortest. It returns null when
        /// no path exists. previousFeatureId stops it from stepping straight back to the feature
        /// just left, and onPath from entering a feature already on the path, so a loop of
        /// features ends the search instead of repeating it.
        /// </summary>
        IEnumerable<RouteConnect> FindRoute(int startFeatureId, int destFeatureId, int? attachmentId = null, int? previousFeatureId = null, HashSet<int> onPath = null)
        {
            onPath = onPath ?? new HashSet<int>();
            if (!onPath.Add(startFeatureId))
                return null;

            var startMDL = MappedCapabilities.FirstOrDefault(mld => mld.FeatureId == startFeatureId);
            // These are all attachments of the states that use the entry attachment, so the route
            // can only leave by an attachment the device can link to where it came in. On the
            // first call every state counts. A feature with no mapped device gives null, which
            // allows any connect. The query is deferred and re-runs on each Contains.
            var allowedAttachmentIds = startMDL?.States
                .Where(st => st.Connects.Any(ct =>
                    (attachmentId == null ||
                        ct.LogicalDeviceTypeDestConnectId == attachmentId.Value ||
                        ct.LogicalDeviceTypeSourceConnectId == attachmentId.Value)))
                .SelectMany(st => st.Connects.SelectMany(ct => new[] { ct.LogicalDeviceTypeDestConnectId, ct.LogicalDeviceTypeSourceConnectId }));


            // Forward connects leave this feature by their source side.
            var forwardConnects = Connects.Where(fc => 
                fc.SourceFeatureId == startFeatureId &&
                !(previousFeatureId != null && fc.DestFeatureId == previousFeatureId) &&
                (allowedAttachmentIds == null || allowedAttachmentIds.Contains(fc.SourceLogicalDeviceTypeAttachmentId)));
            foreach (var fc in forwardConnects)
            {
                if (fc.DestFeatureId == destFeatureId)
                {
                    // A RouteConnect always runs from the feature being left to the next one,
                    // whichever way the underlying connect points. GroupTapped relies on this.
                    var routeSub = new RouteConnect
                    {
                        SourceFeatureId = startFeatureId,
                        DestFeatureId = destFeatureId,
                        SourceAttachmentId = fc.SourceLogicalDeviceTypeAttachmentId,
                        DestAttachmentId = fc.DestLogicalDeviceTypeAttachmentId,
                    };

                    return new[] { routeSub };
                }
                else
                {
                    // The attachment used to arrive becomes the entry attachment that limits the
                    // next feature's exits.
                    var restOfRoute = FindRoute(fc.DestFeatureId, destFeatureId, attachmentId: fc.DestLogicalDeviceTypeAttachmentId, previousFeatureId: startFeatureId, onPath: onPath);
                    if (restOfRoute != null)
                    {
                        var routeSub = new RouteConnect
                        {
                            SourceFeatureId = startFeatureId,
                            DestFeatureId = fc.DestFeatureId,
                            SourceAttachmentId = fc.SourceLogicalDeviceTypeAttachmentId,
                            DestAttachmentId = fc.DestLogicalDeviceTypeAttachmentId,
                        };

                        return new[] { routeSub }.Concat(restOfRoute);
                    }
                }
            }


            // Backward connects end at this feature and are walked against their direction, so
            // source and destination are swapped when the step is built.
            var backwardConnects = Connects.Where(fc =>
                fc.DestFeatureId == startFeatureId &&
                !(previousFeatureId != null && fc.SourceFeatureId == previousFeatureId) &&
                (allowedAttachmentIds == null || allowedAttachmentIds.Contains(fc.DestLogicalDeviceTypeAttachmentId)));
            foreach (var fc in backwardConnects)
            {
                if (fc.SourceFeatureId == destFeatureId)
                {
                    var routeSub = new RouteConnect
                    {
                        SourceFeatureId = startFeatureId,
                        DestFeatureId = destFeatureId,
                        SourceAttachmentId = fc.DestLogicalDeviceTypeAttachmentId,
                        DestAttachmentId = fc.SourceLogicalDeviceTypeAttachmentId,
                    };

                    return new[] { routeSub };
                }
                else
                {
                    // The connect's source attachment is the one by which the search arrives at
                    // its source feature.
                    var restOfRoute = FindRoute(fc.SourceFeatureId, destFeatureId, attachmentId: fc.SourceLogicalDeviceTypeAttachmentId, previousFeatureId: startFeatureId, onPath: onPath);
                    if (restOfRoute != null)
                    {
                        var routeSub = new RouteConnect
                        {
                            SourceFeatureId = startFeatureId,
                            DestFeatureId = fc.SourceFeatureId,
                            SourceAttachmentId = fc.DestLogicalDeviceTypeAttachmentId,
                            DestAttachmentId = fc.SourceLogicalDeviceTypeAttachmentId
                        };

                        return new[] { routeSub }.Concat(restOfRoute);
                    }
                }
            }

            // Removing the feature on failure lets another branch pass through it later.
            onPath.Remove(startFeatureId);
            return null;
        }

        public class ActiveFeatureRoute
        {
            public int FeatureId;
            public int SourceAttachmentId;
            public int DestAttachmentId;
        }

        /// <summary>
        /// One step of a route, with the attachment on each feature that the step uses.
        /// </summary>
        public class RouteConnect
        {
            public int SourceFeatureId;
            public int SourceAttachmentId;
            public int DestFeatureId;
            public int DestAttachmentId;
        }

        /// <summary>
        /// Pairs a device on the route with the state GroupTapped will set on it.
        /// </summary>
        public class RouteActiveFeature
        {
            public MappedLogicalDeviceVM ActiveFeature;
            public LogicalDeviceTypeStateVM RequiredState;
        }


        public bool IncludesPower
        {
            get
            {
                // This is true when at least one mapped device is in the Power category.
                return MappedCapabilities.Any(mc => mc.LogicalDeviceCategoryId == (int)LogicalDeviceCategoryIds.Power);
            }
        }

        public bool IsImplemented
        {
            get
            {
                // An empty MappedCapabilities gives true.
                return MappedCapabilities.All(mld => mld.IsImplemented);
            }
        }
    }
}
