/*
 * Bridges the Forms track map element and the native Android map view. When an element arrives,
 * the native view is built once, its events are wired to the element's Send methods and to a
 * write-back, and the element's settings and feature lists are copied across. Later element
 * property changes are pushed to the native view as they come, and element commands go straight to
 * ProcessCommand. The _updatingElement flag stops the writes made by UpdateElement from being fed
 * back into UpdateFeatures as fresh changes.
 */
using System.ComponentModel;
using System.Linq;
using Android.Content;
using ControlLib.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ControlLib.Controls.TrackMapControl), typeof(TrackMapRenderer))]

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Shows the Forms track map on the native map view. The page's two model lists become the
    /// native view's one feature list, and go back to the page whenever the map changes them; the
    /// page's commands and the native view's events are passed across.
    /// </summary>
    public class TrackMapRenderer : ViewRenderer<ControlLib.Controls.TrackMapControl, TrackMapControl>
    {
        // Set while the native view's values are written back, so they are not sent back again.
        private bool _updatingElement;

        public TrackMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ControlLib.Controls.TrackMapControl> e)
        {
            base.OnElementChanged(e);

            // Unsubscribing the old element keeps its commands from still reaching this renderer's
            // native view.
            if (e.OldElement != null)
            {
                e.OldElement.CommandFired -= OnCommandFired;
            }

            if (e.NewElement != null)
            {
                // The native view and its handlers are made only once; the handlers read Element
                // when an event fires, so they reach whichever element is current.
                if (Control == null)
                {
                    var map = new TrackMapControl(Context);
                    map.MLDTapped += (sender, args) => Element.SendMLDTapped(args.MappedLogicalDeviceVM, args.TapFunction);
                    // The native ids are a query over the selection, which the map clears once
                    // the event returns, so they are taken now.
                    map.MLDGroupTapped += (sender, args) => Element.SendMLDGroupTapped(args.FeatureIds.ToArray());
                    map.ExitFunction += (sender, args) => Element.SendExitFunction();
                    map.EditChanges += (sender, args) => Element.SendEditChanges(args.EditChangeCount, args.RedoCount);
                    map.SelectionChanged += (sender, args) => Element.SendSelectionChanged(args.SelectionDetail);
                    map.ValueChanged += (sender, args) => UpdateElement();
                    SetNativeControl(map);
                }

                // Every new element gets its commands hooked up and its state copied, even when
                // the native view is reused.
                e.NewElement.CommandFired += OnCommandFired;
                Control.EditMode = Element.EditMode;
                Control.RegionMapId = Element.RegionMapId;
                Control.LastFeatureId = Element.LastFeatureId;
                Control.SelectedToolboxItem = Element.SelectedToolboxItem;
                UpdateFeatures();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Without this guard, each write-back in UpdateElement would raise property changes
            // that rebuild the native feature list the map just produced.
            if (_updatingElement)
                return;

            switch (e.PropertyName)
            {
                case nameof(Element.EditMode):
                    Control.EditMode = Element.EditMode;
                    // Only edit mode changes how the map draws, through the isEditMode passed to
                    // each control, so only this case forces a redraw.
                    Control.Invalidate();
                    break;
                case nameof(Element.RegionMapId):
                    Control.RegionMapId = Element.RegionMapId;
                    break;
                case nameof(Element.LastFeatureId):
                    Control.LastFeatureId = Element.LastFeatureId;
                    break;
                case nameof(Element.SelectedToolboxItem):
                    Control.SelectedToolboxItem = Element.SelectedToolboxItem;
                    break;
                case nameof(Element.StaticFeatures):
                case nameof(Element.LogicalDevices):
                    UpdateFeatures();
                    break;
            }
        }

        private void OnCommandFired(object sender, ControlLib.Controls.TrackMapControl.CommandEventArgs e)
        {
            Control.ProcessCommand(e.Command, e.Args);
        }

        private void UpdateFeatures()
        {
            // A null list counts as empty, and each item is cast to SchematicFeature so both
            // sequences have one type for Concat.
            var staticFeatures = (Element.StaticFeatures ?? Enumerable.Empty<Contract.Model.StaticFeatureM>())
                .Select(sf => (TrackMapControl.SchematicFeature)new TrackMapControl.StaticFeature { StaticFeatureM = sf });
            var activeFeatures = (Element.LogicalDevices ?? Enumerable.Empty<Contract.Model.MappedLogicalDeviceVM>())
                .Select(mld => (TrackMapControl.SchematicFeature)new TrackMapControl.ActiveFeature { MappedLogicalDevice = mld });
            // ToArray builds the wrappers once, so later reads of Features see the same objects
            // rather than running the query again.
            Control.Features = staticFeatures.Concat(activeFeatures).ToArray();
        }

        private void UpdateElement()
        {
            _updatingElement = true;
            try
            {
                Element.StaticFeatures = Control.StaticFeatures.Select(sf => sf.StaticFeatureM).ToArray();
                Element.LogicalDevices = Control.ActiveFeatures.Select(af => af.MappedLogicalDevice).ToArray();
                Element.FeatureConnections = Control.FeatureConnections;
            }
            finally
            {
                // Clearing the flag in finally means a throwing setter cannot leave all later
                // element changes ignored.
                _updatingElement = false;
            }
        }
    }
}
