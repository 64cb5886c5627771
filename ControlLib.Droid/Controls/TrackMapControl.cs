/*
 * Implements an Android view that draws and edits a map made of two kinds of features: active
 * features tied to mapped logical devices, and two-point static features (tracks, buildings,
 * overpasses, labels). Touches are converted to canvas units through matrices built from the pan
 * offset and zoom. Outside edit mode, taps raise events and select track-route features. In edit
 * mode, Down, Move and Up drive placement from the toolbox, selection cycling, dragging, handle
 * resizing with snapping to nearby attachment points, and rubber-band selection. Host commands
 * arrive as strings in ProcessCommand and mostly act on the selection. Edits save a copy of the
 * feature collection onto a history stack shared by all copies before changing models, then finish
 * through RecordChangeComplete, which recomputes connections and raises ValueChanged and
 * EditChanges.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Contract;
using Contract.Enum;
using Contract.Miscellaneous;
using Contract.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Holds all editing state in fields and changes feature models in place. Hosts feed it data
    /// through Features, RegionMapId and SelectedToolboxItem. Modifier keys come only through
    /// ProcessCommand; the meta state of touch events is never read.
    /// </summary>
    public class TrackMapControl : View
    {
        private const int TrackSelectWidth = 10;
        private const int StaticFeatureTouchWidth = 20;
        /// <summary>
        /// Compared against squared distances, so a point snaps when it is within 10 units; a gap
        /// of (6,8) is exactly at the limit.
        /// </summary>
        private const double SqSnapRange = 100;
        /// <summary>
        /// Edit handling ignores a Move until 200 ms after its Down. A move at 150 ms changes
        /// nothing, while a move at 250 ms drags; the gesture detector still sees every event.
        /// </summary>
        private const long DownMsBeforeMove = 200;
        /// <summary>
        /// Added on each side of a device control's half size in IsInCapability, which widens the
        /// tap target outside edit mode.
        /// </summary>
        private const double HorizontalTouchMargin = 20;
        private const double VerticalTouchMargin = 20;
        /// <summary>
        /// The drawable map area in canvas units. Draw clips to it and frames it with BorderPaint.
        /// </summary>
        private const double DefaultCanvasWidth = 1500;
        private const double DefaultCanvasHeight = 800;
        /// <summary>
        /// Shared by every instance. The static constructor switches these paints to stroke style,
        /// so rectangles are drawn as outlines.
        /// </summary>
        static Paint SelectPaint = new Paint() { Color = Color.Red };
        static Paint BorderPaint = new Paint() { Color = Color.Blue, StrokeWidth = 4 };
        static Paint WindowPaint = new Paint() { Color = Color.Black, StrokeWidth = 4 };


        /// <summary>
        /// Set in Draw to one past the largest FeatureId among active features, or 0 when there are
        /// none.
        /// </summary>
        private int _nextMappedLogicalDeviceId;
        /// <summary>
        /// Pan offset in screen pixels. Both Draw and UpdateScaleMatrices apply it before scaling.
        /// </summary>
        private double _scrollX;
        private double _scrollY = 0;
        /// <summary>
        /// Pinch centre in screen pixels. Zoom is about this point, and it keeps its last value
        /// between gestures.
        /// </summary>
        private double _scaleFocusX;
        private double _scaleFocusY;
        /// <summary>
        /// Set by OnScale while the scale detector handles an event. OnTouchEvent clears it and
        /// stops that event from reaching tap, scroll and edit handling.
        /// </summary>
        private bool _scaleChange;

        private bool _editMode;
        private ToolboxItem _toolboxItem;
        /// <summary>
        /// Axis lock for the current drag. ConstrainCursor chooses it, and Up resets it to None.
        /// </summary>
        private CursorConstraint _cursorConstraint;
        private GestureDetector _simpleGestureDetector;
        private ScaleGestureDetector _scaleGestureDetector;
        private Context _context;
        public SchematicStack History;
        public SchematicStack Future;
        private IEnumerable<SchematicFeature> _features;
        public SchematicFeatureCollection SchematicFeatures;
        private bool _shiftDown;
        private bool _controlDown;
        private bool _keyboardVisible;
        /// <summary>
        /// Canvas position of the last Down. It anchors drag offsets, axis locking and the
        /// rubber-band rectangle.
        /// </summary>
        private Point _downPoint;
        /// <summary>
        /// Features under the finger at Down, in collection order. They are kept for the whole
        /// gesture, so Move and Up act on what was touched first rather than on what is under the
        /// finger later.
        /// </summary>
        private SchematicFeature[] _overFeatures;
        /// <summary>
        /// The first handle pad hit at Down, or null when the touch is not on a handle.
        /// </summary>
        private HandleHit _handleHit;
        private long _downTime;
        /// <summary>
        /// A logical device chosen in the toolbox but not yet on the map. The next Down places it
        /// and clears this field.
        /// </summary>
        private LogicalDeviceVM _newLogicalDevice;
        /// <summary>
        /// Incremented before each new feature is created, so new FeatureIds continue from the
        /// value the host seeds through LastFeatureId.
        /// </summary>
        private int _lastFeatureId;
        private int _regionMapId;
        private IEnumerable<FeatureConnectM> _featureConnections;
        /// <summary>
        /// True once a drag has moved something. Up then completes the undo step and skips
        /// selection cycling.
        /// </summary>
        private bool _moved;
        /// <summary>
        /// Makes sure history is pushed only at the first moved step of a drag.
        /// </summary>
        private bool _changeStarted;
        /// <summary>
        /// Set by a rubber-band move and cleared by Draw after painting, so the rectangle shows
        /// only in the frame after the latest move.
        /// </summary>
        private bool _selectVisible;
        private RectF _selectRect;
        /// <summary>
        /// Candidate for selection cycling. It is chosen at Down and applied at Up only if no drag
        /// happened.
        /// </summary>
        private SchematicFeature _nextSelectedFeature;

        /// <summary>
        /// Zoom factor, held between 0.5 and 2.0 by OnScale.
        /// </summary>
        private double _scale = 1.0;
        /// <summary>
        /// Maps canvas units to screen pixels; _descaleMatrix is its inverse. UpdateScaleMatrices
        /// rebuilds both.
        /// </summary>
        private Matrix _scaleMatrix = new Matrix();
        private Matrix _descaleMatrix = new Matrix();

        static TrackMapControl()
        {
            SelectPaint.SetStyle(Paint.Style.Stroke);
            BorderPaint.SetStyle(Paint.Style.Stroke);
            WindowPaint.SetStyle(Paint.Style.Stroke);
        }


        public event TappedEventHandler Tapped;
        public event LongPressEventHandler LongPress;
        public event ExitFunctionEventHandler ExitFunction;
        public event TappedMLDEventHandler MLDTapped;
        public event TappedMLDGroupEventHandler MLDGroupTapped;
        public event EditChangeEventHandler EditChanges;
        public event ValueChangedEventHandler ValueChanged;
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// Switches between viewing, where taps raise events, and editing, where touches change
        /// features. It also makes Draw rebuild active feature controls on every frame.
        /// </summary>
        public bool EditMode
        {
            get => _editMode;
            set => _editMode = value;
        }

        /// <summary>
        /// Assigning replaces the contents of SchematicFeatures with the given features and
        /// redraws. History stacks, connections and the view transform are left as they are. Undo
        /// and redo later replace SchematicFeatures without touching this property, so the getter
        /// returns the last assigned sequence.
        /// </summary>
        public IEnumerable<SchematicFeature> Features
        {
            get => _features;
            set
            {
                _features = value;
                OnFeaturesValueChanged();
            }
        }

        private void OnFeaturesValueChanged()
        {
            SchematicFeatures.Clear();
            SchematicFeatures.AddRange(Features);
            OnSchematicFeaturesValueChanged();
        }

        /// <summary>
        /// Filters over the live collection, evaluated each time they are enumerated, so after undo
        /// or redo they reflect the new SchematicFeatures.
        /// </summary>
        public IEnumerable<StaticFeature> StaticFeatures => SchematicFeatures.StaticFeatures();
        public IEnumerable<ActiveFeature> ActiveFeatures => SchematicFeatures.ActiveFeatures();


        /// <summary>
        /// RecordChangeComplete recomputes this after each edit; otherwise it holds whatever the
        /// host assigned.
        /// </summary>
        public IEnumerable<FeatureConnectM> FeatureConnections
        {
            get => _featureConnections;
            set => _featureConnections = value;
        }


        /// <summary>
        /// Setting it runs OnToolboxItemChanged, which in edit mode clears the selection and may
        /// arm a device for placement.
        /// </summary>
        public ToolboxItem SelectedToolboxItem
        {
            get => _toolboxItem;
            set
            {
                _toolboxItem = value;
                OnToolboxItemChanged();
            }
        }

        public int LastFeatureId
        {
            get => _lastFeatureId;
            set => _lastFeatureId = value;
        }

        /// <summary>
        /// Changing the map resets pan, zoom and pinch centre. Assigning the same id leaves the
        /// view untouched.
        /// </summary>
        public int RegionMapId
        {
            get => _regionMapId;
            set
            {
                if (_regionMapId != value)
                {
                    _regionMapId = value;
                    OnNewMapSelected();
                }
            }
        }

        private void OnNewMapSelected()
        {
            _scrollX = 0;
            _scrollY = 0;
            _scale = 1;
            _scaleFocusX = 0;
            _scaleFocusY = 0;
            UpdateScaleMatrices();
        }

        /// <summary>
        /// First half of the edit protocol. Call it before changing any model, because Push copies
        /// the collection at that moment and the copy becomes the undo state.
        /// </summary>
        private void RecordSchematicFeatureChange()
        {
            SchematicFeatures.Push();
        }

        /// <summary>
        /// Second half of the edit protocol. It redraws, rebuilds connections for the current
        /// RegionMapId, then raises ValueChanged and EditChanges with the current undo and redo
        /// stack sizes. It saves nothing itself, so calling it without the first half produces no
        /// undo step.
        /// </summary>
        private void RecordChangeComplete()
        {
            OnSchematicFeaturesValueChanged();
            FeatureConnections = DetermineConnections();
            ValueChanged?.Invoke(this, new TrackMapControlEventArgs(this));
            EditChanges?.Invoke(this, new EditChangeEventArgs(this, SchematicFeatures.UndoLength, SchematicFeatures.RedoLength));
        }

        /// <summary>
        /// Checks each unordered pair of features that have a control exactly once (j starts at
        /// i+1), so four controlled features give six pairs. Every connection ConnectsWith returns
        /// is stamped with the current RegionMapId. Features without a control, such as restored
        /// copies not yet drawn, are skipped.
        /// </summary>
        private IEnumerable<FeatureConnectM> DetermineConnections()
        {
            var fcm = new List<FeatureConnectM>();
            var schematicFeatures = SchematicFeatures.ToArray();
            for (var sf1 = 0; sf1 < schematicFeatures.Length; sf1++)
            {
                if (schematicFeatures[sf1].Control != null)
                {
                    for (var sf2 = sf1 + 1; sf2 < schematicFeatures.Length; sf2++)
                    {
                        if (schematicFeatures[sf2].Control != null)
                        {
                            // AddRange enumerates this Select immediately, so RegionMapId is
                            // stamped while this map is current.
                            var connections = schematicFeatures[sf1].Control.ConnectsWith(schematicFeatures[sf2].Control).Select(ct =>
                            {
                                ct.RegionMapId = RegionMapId;
                                return ct;
                            });
                            fcm.AddRange(connections);
                        }
                    }
                }
            }

            return fcm;
        }

        /// <summary>
        /// Acts only in edit mode. Any earlier pending device is dropped and the selection cleared.
        /// For a logical-device item, a device already mapped here is selected instead of being
        /// placed twice; otherwise the item becomes the pending device, placed at the next Down.
        /// </summary>
        private void OnToolboxItemChanged()
        {
            if (EditMode)
            {
                _newLogicalDevice = null;
                DeselectAll();
                if (SelectedToolboxItem != null && SelectedToolboxItem.ToolboxItemType == ToolboxItemType.LogicalDevice)
                {
                    // Deselect all selected
                    DeselectAll();
                    // Select already mapped LD or put new LD into edit mode.
                    var mapLogicalDevice = ActiveFeatures.FirstOrDefault(cb =>
                        cb.MappedLogicalDevice.LogicalDeviceId ==
                        SelectedToolboxItem.LogicalDevice.LogicalDeviceId);
                    if (mapLogicalDevice != null)
                    {
                        mapLogicalDevice.IsSelected = true;
                    }
                    else
                    {
                        _newLogicalDevice = SelectedToolboxItem.LogicalDevice;
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Creates the stacks and feature collection before the gesture detectors, whose listeners
        /// are given this control.
        /// </summary>
        public TrackMapControl(Context context) : base(context)
        {
            init(context);
            _simpleGestureDetector = new GestureDetector(new TrackMapControlGestureListener(this));
            _scaleGestureDetector = new ScaleGestureDetector(context, new TrackMapControlScaleGestureListener(this));

        }


        private void OnSchematicFeaturesValueChanged()
        {
            Invalidate();
        }


        /// <summary>
        /// The collection is built on the same two stacks exposed as History and Future, so the
        /// host can read undo and redo depth from them.
        /// </summary>
        private void init(Context ctx)
        {
            _context = ctx;
            History = new SchematicStack();
            Future = new SchematicStack();
            SchematicFeatures = new SchematicFeatureCollection(History, Future);
        }


        /// <summary>
        /// Uses the same translate-then-scale transform that UpdateScaleMatrices stores, so canvas
        /// units drawn here match points descaled from touches. Drawing order is: clip, frame,
        /// rubber band, active features, then static features by ascending ZValue, so higher values
        /// paint on top.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            canvas.Translate((float)_scrollX, (float)_scrollY);
            // Translating and then scaling about focus minus scroll equals scaling about the
            // screen focus. With scroll (100,0), scale 2 and focus (200,0), canvas point (50,0)
            // lands at 2·(50+100−200)+200 = 100 on screen.
            canvas.Scale((float)_scale, (float)_scale, (float)(_scaleFocusX - _scrollX), (float)(_scaleFocusY - _scrollY));
            // Intersect keeps any clip inherited from the parent and limits it to the fixed canvas
            // area.
            canvas.ClipRect(0, 0, (float)DefaultCanvasWidth, (float)DefaultCanvasHeight, Region.Op.Intersect);
            // The view rectangle is mapped back into canvas units, so anything outside the visible
            // part is clipped.
            RectF viewPort = new RectF(0, 0, canvas.Width, canvas.Height);
            RectF descaledViewPort = DescaleRect(viewPort);
            canvas.ClipRect(descaledViewPort, Region.Op.Intersect);
            canvas.DrawRect(1, 1, (float)DefaultCanvasWidth, (float)(DefaultCanvasHeight), BorderPaint);

            if (_selectVisible)
            {
                canvas.DrawRect(_selectRect, SelectPaint);
            }
            // Cleared after drawing, so the rubber band appears only while moves keep setting it.
            _selectVisible = false;
            _nextMappedLogicalDeviceId = ActiveFeatures.Any() ? ActiveFeatures.Max(cb => cb.MappedLogicalDevice.FeatureId) + 1 : 0;
            foreach (var activeFeature in ActiveFeatures)
            {
                if (activeFeature.Control == null || EditMode)
                {
                    // Any {0} and {1} placeholders in RepresentationType are filled with "Droid"
                    // before the type is resolved by name. If it does not resolve, the feature
                    // keeps whatever control it had. The type needs a constructor that takes a
                    // Context.
                    var activeFeatureControlType = Type.GetType(
                        string.Format(activeFeature.MappedLogicalDevice.RepresentationType, "Droid", "Droid"));
                    if (activeFeatureControlType != null)
                    {
                        var activeFeatureControl = (ActiveFeatureControl)Activator.CreateInstance(activeFeatureControlType, _context);
                        if (activeFeatureControl != null)
                        {
                            activeFeature.Control = activeFeatureControl;
                        }
                    }
                }
                // Selection, device model and tag are pushed into the control just before drawing,
                // so both new and reused controls draw current values. Active controls get null as
                // the last Draw argument; static controls get this view.
                if (activeFeature.Control != null)
                {
                    activeFeature.Control.Selected = activeFeature.IsSelected;
                    (activeFeature.Control as ActiveFeatureControl).MappedLogicalDevice = activeFeature.MappedLogicalDevice;
                    activeFeature.Control.DeviceTag = activeFeature.MappedLogicalDevice;
                    activeFeature.Control.Draw(canvas, EditMode, null);
                }
            }

            foreach (var staticFeature in StaticFeatures.OrderBy(sf => sf.StaticFeatureM.ZValue))
            {
                // A control is created once per static feature, matching its type and starting
                // from the model's points. A type outside these four leaves Control null, so the
                // feature is not drawn.
                if (staticFeature.Control == null)
                {
                    StaticFeatureControl staticFeatureControl = null;
                    switch (staticFeature.StaticFeatureM.StaticFeatureType)
                    {
                        case StaticFeatureType.Track:
                            staticFeatureControl = new TrackControl(_context)
                            {
                                StartX = staticFeature.StaticFeatureM.StartX,
                                StartY = staticFeature.StaticFeatureM.StartY,
                                EndX = staticFeature.StaticFeatureM.EndX,
                                EndY = staticFeature.StaticFeatureM.EndY,
                                Selected = staticFeature.IsSelected,
                                StaticFeature = staticFeature.StaticFeatureM
                            };
                            break;
                        case StaticFeatureType.Building:
                            staticFeatureControl = new BuildingControl(_context)
                            {
                                StartX = staticFeature.StaticFeatureM.StartX,
                                StartY = staticFeature.StaticFeatureM.StartY,
                                EndX = staticFeature.StaticFeatureM.EndX,
                                EndY = staticFeature.StaticFeatureM.EndY,
                                Selected = staticFeature.IsSelected,
                                StaticFeature = staticFeature.StaticFeatureM
                            };
                            break;
                        case StaticFeatureType.OverPass:
                            staticFeatureControl = new OverpassControl(_context)
                            {
                                StartX = staticFeature.StaticFeatureM.StartX,
                                StartY = staticFeature.StaticFeatureM.StartY,
                                EndX = staticFeature.StaticFeatureM.EndX,
                                EndY = staticFeature.StaticFeatureM.EndY,
                                Selected = staticFeature.IsSelected,
                                StaticFeature = staticFeature.StaticFeatureM
                            };
                            break;
                        case StaticFeatureType.Label:
                            staticFeatureControl = new LabelControl(_context)
                            {
                                StartX = staticFeature.StaticFeatureM.StartX,
                                StartY = staticFeature.StaticFeatureM.StartY,
                                EndX = staticFeature.StaticFeatureM.EndX,
                                EndY = staticFeature.StaticFeatureM.EndY,
                                Selected = staticFeature.IsSelected,
                                StaticFeature = staticFeature.StaticFeatureM
                            };
                            break;
                    }

                    staticFeature.Control = staticFeatureControl;
                }

                else if (staticFeature.Control != null)
                {
                    // Existing controls are resynchronised from the model every frame, because
                    // drags, rotation and undo change the model, not the control.
                    var twoPointControl = staticFeature.Control as TwoPointControl;
                    twoPointControl.StartX = staticFeature.StaticFeatureM.StartX;
                    twoPointControl.StartY = staticFeature.StaticFeatureM.StartY;
                    twoPointControl.EndX = staticFeature.StaticFeatureM.EndX;
                    twoPointControl.EndY = staticFeature.StaticFeatureM.EndY;
                    twoPointControl.Selected = staticFeature.IsSelected;
                }

                if (staticFeature.Control != null)
                {
                    staticFeature.Control.Draw(canvas, EditMode, this);
                }
            }

        }

        /// <summary>
        /// Redraws only when a mapped device reports a change to its Attributes property; other
        /// property changes are ignored.
        /// </summary>
        void MappedLogicalDevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Attributes")
            {
                Invalidate();
            }
        }

        void RepresentationControl_Invalidate(object sender, EventArgs args)
        {
            Invalidate();
        }

        /// <summary>
        /// The scale detector sees every event first; when it reports a pinch step, handling ends
        /// there. Otherwise the gesture detector runs, then edit handling. Returning true keeps the
        /// rest of the gesture coming to this view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            //Check if graph is ZoomIn or Zoonmout
            _scaleGestureDetector.OnTouchEvent(e);
            if (_scaleChange)
            {
                _scaleChange = false;
                return true;
            }

            //Check if graph is Moving
            _simpleGestureDetector.OnTouchEvent(e);

            if (EditMode)
            {
                EditModeTouch(e);
            }

            return true;
        }

        /// <summary>
        /// With Shift held and no axis chosen yet, the first move away from the down point fixes
        /// the axis of the larger displacement, ties going vertical. The lock holds until Up.
        /// Example: down (100,100) and cursor (130,110) give 30 &gt; 10, so Horizontal, and the
        /// result is (130,100).
        /// </summary>
        private Point ConstrainCursor(Point cursorLocation)
        {
            if (_cursorConstraint == CursorConstraint.None)
            {
                if (_shiftDown)
                {
                    int pX = Math.Abs(cursorLocation.X - _downPoint.X);
                    int pY = Math.Abs(cursorLocation.Y - _downPoint.Y);
                    if (pX > 0 || pY > 0)
                    {
                        _cursorConstraint = pX > pY
                            ? CursorConstraint.Horizontal
                            : CursorConstraint.Vertical;
                    }
                }
            }

            switch (_cursorConstraint)
            {
                case CursorConstraint.Horizontal:
                    return new Point(cursorLocation.X, _downPoint.Y);
                case CursorConstraint.Vertical:
                    return new Point(_downPoint.X, cursorLocation.Y);
                default:
                    return cursorLocation;
            }
        }

        /// <summary>
        /// Converts the touch to canvas units, then splits the gesture. Down decides what was
        /// touched, Move acts only after DownMsBeforeMove, and Up settles selection and history.
        /// Other actions, such as Cancel, are ignored.
        /// </summary>
        private void EditModeTouch(MotionEvent e)
        {
            var locationPosition = DescalePoint(e.GetX(), e.GetY());
            switch (e.Action)
            {
                case MotionEventActions.Down:

                    _downTime = e.EventTime;

                    // Hit testing covers every feature; an active feature without a control counts
                    // as a miss.
                    _overFeatures =
                        SchematicFeatures.Where(sf => sf.IsInFeature(locationPosition, EditMode)).ToArray();
                    // FirstOrDefault over HandleHit values yields null when no feature reports a
                    // handle, and later code treats null as a plain move.
                    _handleHit = SchematicFeatures.Select(sf => sf.IsInHandlePad(locationPosition, EditMode)).FirstOrDefault(hh => hh.Handle != Handle.None);
                    DownEditActions(locationPosition, _overFeatures, _handleHit);
                    break;

                case MotionEventActions.Move:

                    if (e.EventTime - _downTime > DownMsBeforeMove)
                    {
                        MoveEditActions(ConstrainCursor(locationPosition), _overFeatures, _handleHit);
                    }

                    break;

                case MotionEventActions.Up:
                    UpEditActions(locationPosition, _overFeatures);
                    break;
            }
        }


        /// <summary>
        /// First trims the selection, then runs exactly one of four branches: place the pending
        /// device, place a new static feature from the toolbox, select or cycle among touched
        /// features, or clear the selection. Finally, every selected feature stores the offset of
        /// the touch from its anchor, so a drag keeps that offset.
        /// </summary>
        private void DownEditActions(Point locationPosition, SchematicFeature[] overFeatures, HandleHit handleHit)
        {
            _downPoint = locationPosition;
            var selectedFeature = overFeatures.FirstOrDefault(f => f.IsSelected);
            var anyOverFeatures = overFeatures.Any();
            // The selection is cleared unless Ctrl is held, and Ctrl does not count when nothing
            // was touched and Shift is up. In either case the selection survives if a touched
            // feature is already selected, so a drag can start on a selected item.
            if (!_controlDown || (!anyOverFeatures && !_shiftDown))
            {
                if (selectedFeature == null)
                {
                    DeselectAll();
                }
            }


            // The new device is dropped at the touch point with unit expansion and no rotation,
            // copying the toolbox device's id, type, name and a new list of its attributes. It is
            // marked selected only after RecordChangeComplete has run.
            if (_newLogicalDevice != null)
            {
                RecordSchematicFeatureChange();
                var activeFeature = new ActiveFeature
                {
                    MappedLogicalDevice = new MappedLogicalDeviceVM
                    {
                        FeatureId = ++LastFeatureId,
                        RegionMapId = RegionMapId,
                        PositionX = locationPosition.X,
                        PositionY = locationPosition.Y,
                        ExpansionX = 1.0,
                        ExpansionY = 1.0,
                        RotationDegrees = 0.0,
                        LogicalDeviceId = _newLogicalDevice.LogicalDeviceId,
                        RepresentationType = _newLogicalDevice.RepresentationType,
                        Attributes = _newLogicalDevice.Attributes.ToList(),
                        LogicalDeviceName = _newLogicalDevice.LogicalDeviceName,
                    }
                };
                SchematicFeatures.Add(activeFeature);
                _nextMappedLogicalDeviceId++;
                _newLogicalDevice = null;
                RecordChangeComplete();
                activeFeature.IsSelected = true;
            }
            else if (SelectedToolboxItem != null &&
                     SelectedToolboxItem.ToolboxItemType == ToolboxItemType.StaticFeature)
            {
                if (!_controlDown)
                {
                    DeselectAll();
                }

                RecordSchematicFeatureChange();
                // New static features go on top. With ZValues 1, 4 and 2 present the new one gets
                // 5; the first one on an empty map gets 1.
                var zValue = (StaticFeatures.Any() ? StaticFeatures.Max(sf => sf.StaticFeatureM.ZValue) : 0) + 1;
                // Each type gets a default size measured from the touch point. A Track starts as a
                // 100-unit horizontal line; the other three start as 100 by 50 boxes.
                if (SelectedToolboxItem.StaticFeatureType == StaticFeatureType.Track)
                {
                    var staticFeature = new StaticFeature
                    {
                        StaticFeatureM = new StaticFeatureM
                        {
                            FeatureId = ++LastFeatureId,
                            RegionMapId = RegionMapId,
                            StartX = locationPosition.X,
                            StartY = locationPosition.Y,
                            EndX = locationPosition.X + 100,
                            EndY = locationPosition.Y,
                            ZValue = zValue,
                            StaticFeatureType = SelectedToolboxItem.StaticFeatureType
                        }
                    };
                    SchematicFeatures.Add(staticFeature);
                    RecordChangeComplete();
                    staticFeature.IsSelected = true;
                }

                if (SelectedToolboxItem.StaticFeatureType == StaticFeatureType.Building)
                {
                    var staticFeature = new StaticFeature
                    {
                        StaticFeatureM = new StaticFeatureM
                        {
                            FeatureId = ++LastFeatureId,
                            RegionMapId = RegionMapId,
                            StartX = locationPosition.X,
                            StartY = locationPosition.Y,
                            EndX = locationPosition.X + 100,
                            EndY = locationPosition.Y + 50,
                            ZValue = zValue,
                            StaticFeatureType = SelectedToolboxItem.StaticFeatureType
                        }
                    };
                    SchematicFeatures.Add(staticFeature);
                    RecordChangeComplete();
                    staticFeature.IsSelected = true;
                }

                if (SelectedToolboxItem.StaticFeatureType == StaticFeatureType.Label)
                {
                    var staticFeature = new StaticFeature
                    {
                        StaticFeatureM = new StaticFeatureM
                        {
                            FeatureId = ++LastFeatureId,
                            RegionMapId = RegionMapId,
                            StartX = locationPosition.X,
                            StartY = locationPosition.Y,
                            EndX = locationPosition.X + 100,
                            EndY = locationPosition.Y + 50,
                            ZValue = zValue,
                            StaticFeatureType = SelectedToolboxItem.StaticFeatureType
                        }
                    };
                    SchematicFeatures.Add(staticFeature);
                    RecordChangeComplete();
                    staticFeature.IsSelected = true;
                }

                if (SelectedToolboxItem.StaticFeatureType == StaticFeatureType.OverPass)
                {
                    var staticFeature = new StaticFeature
                    {
                        StaticFeatureM = new StaticFeatureM
                        {
                            FeatureId = ++LastFeatureId,
                            RegionMapId = RegionMapId,
                            StartX = locationPosition.X,
                            StartY = locationPosition.Y,
                            EndX = locationPosition.X + 100,
                            EndY = locationPosition.Y + 50,
                            ZValue = zValue,
                            StaticFeatureType = SelectedToolboxItem.StaticFeatureType
                        }
                    };
                    SchematicFeatures.Add(staticFeature);
                    RecordChangeComplete();
                    staticFeature.IsSelected = true;
                }


                // Raised after every static-feature toolbox press, whichever type was placed.
                ExitFunction?.Invoke(this, new TrackMapControlEventArgs(this));
            }
            else if (overFeatures.Any())
            {
                // Cycling starts at the selected touched feature and walks forward to the next
                // touched feature that is not selected, wrapping to the first at the end. With
                // touched [A,B,C] and B selected, C is chosen; if C is also selected, A is chosen.
                // The choice applies at Up, so a drag from here moves the current selection
                // instead.
                if (selectedFeature != null)
                {
                    var isCycling = false;
                    for (var i = 0; i < overFeatures.Length; i++)
                    {
                        if (overFeatures[i] == selectedFeature)
                        {
                            isCycling = true;
                        }

                        if (isCycling)
                        {
                            if (i + 1 < overFeatures.Length)
                            {
                                if (overFeatures[i + 1].IsSelected)
                                {
                                    continue;
                                }
                                else
                                {
                                    _nextSelectedFeature = overFeatures[i + 1];
                                    break;
                                }
                            }
                            else
                            {
                                _nextSelectedFeature = overFeatures[0];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // When no touched feature is selected, the first one in collection order is
                    // selected at once, so it can be dragged in the same gesture.
                    overFeatures[0].IsSelected = true;
                    _nextSelectedFeature = null;
                }
            }
            else if (!_shiftDown)
            {
                DeselectAll();
            }

            // Offsets are stored for every selected feature, touched or not, so a multi-item drag
            // keeps their layout. Example: Down at (120,80) on a device at (100,60) stores
            // (20,20), and a later move to (150,90) puts the device at (130,70).
            foreach (var feature in SchematicFeatures.Where(f => f.IsSelected))
            {
                if (feature is ActiveFeature)
                {
                    var mappedLogicalDevice = (feature as ActiveFeature).MappedLogicalDevice;
                    feature.DownPointFromPosition = new Point((int)(_downPoint.X - mappedLogicalDevice.PositionX),
                        (int)(_downPoint.Y - mappedLogicalDevice.PositionY));
                }
                else
                {
                    var staticFeatureM = (feature as StaticFeature).StaticFeatureM;
                    if (handleHit != null)
                    {
                        // For a handle press, the stored offset is the handle's hit delta, which
                        // ProcessHandleHit subtracts from the touch to find the new end point.
                        feature.DownPointFromPosition = new Point((int)handleHit.HitDelta.X, (int)handleHit.HitDelta.Y);
                    }
                    else
                    {
                        feature.DownPointFromPosition = new Point((int)(_downPoint.X - staticFeatureM.StartX),
                            (int)(_downPoint.Y - staticFeatureM.StartY));
                    }
                }
            }

            Invalidate();
        }

        /// <summary>
        /// If the Down touched features and none of them is both selected and locked, the whole
        /// selection moves or reshapes and the method returns. Otherwise, with Shift held, the drag
        /// grows a rubber-band rectangle. Without Shift and without a draggable feature nothing
        /// happens here, and OnScroll decides whether the map pans.
        /// </summary>
        private void MoveEditActions(Point locationPosition, SchematicFeature[] overFeatures, HandleHit handleHit)
        {
            if (overFeatures != null && overFeatures.Any())
            {
                if (!overFeatures.Any(of => of.IsSelected && of.IsLocked))
                {
                    foreach (var feature in SchematicFeatures.Where(f => f.IsSelected))
                    {
                        // History is recorded once per drag, at the first moved step, before
                        // anything moves, so undo returns every item to where the drag began.
                        if (!_changeStarted)
                        {
                            RecordSchematicFeatureChange();
                            _changeStarted = true;
                        }

                        // The same handle hit is applied once per selected feature, and it always
                        // writes to its own subject model.
                        if (handleHit != null)
                        {
                            ProcessHandleHit(handleHit, locationPosition, feature);
                        }
                        else if (feature is ActiveFeature)
                        {
                            ProcessActiveFeatureMove(locationPosition, feature);
                        }
                        else
                        {
                            ProcessStaticFeatureMove(locationPosition, feature);
                        }

                        _moved = true;
                    }

                    return;
                }
            }

            // Rubber-band selection only adds. A static feature joins when both end points are
            // inside the rectangle, an active feature when its position is. Features already
            // selected stay selected even if the rectangle shrinks away from them.
            if (_shiftDown)
            {
                _selectVisible = true;
                _selectRect = TracedRect(_downPoint, locationPosition);
                foreach (var featureToSelect in
                    StaticFeatures.Where(tk =>
                        _selectRect.Contains((float)tk.StaticFeatureM.StartX, (float)tk.StaticFeatureM.StartY) &&
                        _selectRect.Contains((float)tk.StaticFeatureM.EndX, (float)tk.StaticFeatureM.EndY)))
                {
                    featureToSelect.IsSelected = true;
                }

                foreach (var featureToSelect in
                    ActiveFeatures.Where(cb => _selectRect.Contains((float)cb.MappedLogicalDevice.PositionX, (float)cb.MappedLogicalDevice.PositionY)))
                {
                    featureToSelect.IsSelected = true;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Normalises two corners into a RectF with Left ≤ Right and Top ≤ Bottom, so Contains
        /// gives correct results. Example: down (50,80) and location (20,100) give Left 20, Top 80,
        /// Right 50, Bottom 100.
        /// </summary>
        private RectF TracedRect(Point downPoint, Point location)
        {
            if (downPoint.X < location.X)
            {
                if (downPoint.Y < location.Y)
                {
                    return new RectF(downPoint.X, downPoint.Y, location.X, location.Y);
                }

                return new RectF(downPoint.X, location.Y, location.X, downPoint.Y);
            }

            if (downPoint.Y < location.Y)
            {
                return new RectF(location.X, downPoint.Y, downPoint.X, location.Y);
            }

            return new RectF(location.X, location.Y, downPoint.X, downPoint.Y);
        }

        private float Min(float val1, float val2)
        {
            return val1 < val2 ? val1 : val2;
        }

        /// <summary>
        /// The touch minus the stored hit delta gives where the pad should go. Start and end pads
        /// first try to snap to an attachment point of another feature; if none is near, the end
        /// point follows the finger. Size pads are passed to the control only when the subject is a
        /// mapped logical device. Any other handle returns without redrawing.
        /// </summary>
        private void ProcessHandleHit(HandleHit handleHit, Point locationPosition, SchematicFeature feature)
        {
            SnapPointType snapType;
            SnapPoint snapPoint = null;

            var modifiedX = locationPosition.X - feature.DownPointFromPosition.X;
            var modifiedY = locationPosition.Y - feature.DownPointFromPosition.Y;
            switch (handleHit.Handle)
            {
                case Handle.StartPad:
                    snapType = SnapPointType.Start;
                    break;
                case Handle.EndPad:
                    snapType = SnapPointType.End;
                    break;
                default:
                    snapType = SnapPointType.None;
                    break;
            }

            if (snapType != SnapPointType.None)
            {
                var sps = new SnapCandidatePoint[]
                {
                    new SnapCandidatePoint
                    {
                        PointType = snapType,
                        X = modifiedX,
                        Y = modifiedY
                    }
                };
                // The feature's own FeatureId is excluded, so a pad cannot snap to its own
                // feature's attachment points.
                if (handleHit.Subject is FeatureM featureM)
                {
                    snapPoint = GetSnap(sps, featureM.FeatureId);
                }
            }

            if (snapPoint != null)
            {
                switch (snapPoint.PointType)
                {
                    case SnapPointType.Start:
                        var staticFeatureStart = (handleHit.Subject as StaticFeatureM);
                        staticFeatureStart.StartX = snapPoint.X;
                        staticFeatureStart.StartY = snapPoint.Y;
                        break;
                    case SnapPointType.End:
                        var staticFeatureEnd = (handleHit.Subject as StaticFeatureM);
                        staticFeatureEnd.EndX = snapPoint.X;
                        staticFeatureEnd.EndY = snapPoint.Y;
                        break;
                }
            }
            else
            {
                switch (handleHit.Handle)
                {
                    case Handle.StartPad:
                        var staticFeatureStart = (handleHit.Subject as StaticFeatureM);
                        staticFeatureStart.StartX = modifiedX;
                        staticFeatureStart.StartY = modifiedY;
                        break;
                    case Handle.EndPad:
                        var staticFeatureEnd = (handleHit.Subject as StaticFeatureM);
                        staticFeatureEnd.EndX = modifiedX;
                        staticFeatureEnd.EndY = modifiedY;
                        break;
                    case Handle.LeftSizePad:
                    case Handle.TopSizePad:
                    case Handle.RightSizePad:
                    case Handle.BottomSizePad:
                        if (handleHit.Subject is MappedLogicalDeviceVM)
                        {
                            handleHit.Control.SetHandleLocation(handleHit.Handle,
                                locationPosition.X - handleHit.HitDelta.X, locationPosition.Y - handleHit.HitDelta.Y);
                        }

                        break;
                    default:
                        return;
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Works on the feature's centre. The touch minus the offset gives the new start, and
        /// adding half the signed size gives the centre. Example: Start (0,0), End (100,50), offset
        /// (10,10) and touch (60,30) give centre (100,45), so Start becomes (50,20) and End
        /// (150,70), a pure shift of (50,20).
        /// </summary>
        private void ProcessStaticFeatureMove(Point locationPosition, SchematicFeature feature)
        {
            var staticFeatureM = ((StaticFeature)feature).StaticFeatureM;
            double width = staticFeatureM.EndX - staticFeatureM.StartX;
            double height = staticFeatureM.EndY - staticFeatureM.StartY;
            double newLocationX = locationPosition.X - feature.DownPointFromPosition.X + width / 2;
            double newLocationY = locationPosition.Y - feature.DownPointFromPosition.Y + height / 2;
            // Snapping is tried only when at most one feature is selected, so a group drag keeps
            // its layout.
            if (SchematicFeatures.Count(sf => sf.IsSelected) <= 1)
            {
                var snapCandidatePoints = feature.Control.AttachmentPoints.Select(ap => new SnapCandidatePoint
                {
                    PointType = SnapPointType.Attachment,
                    X = newLocationX + ap.Location.X,
                    Y = newLocationY + ap.Location.Y,
                    AttachmentPointId = ap.LogicalDeviceTypeAttachmentId
                });
                var snapPoint = GetSnap(snapCandidatePoints, staticFeatureM.FeatureId);
                if (snapPoint != null)
                {
                    switch (snapPoint.PointType)
                    {
                        case SnapPointType.Attachment:
                            var attachmentPoint = feature.Control.AttachmentPoints.FirstOrDefault(ap =>
                                ap.LogicalDeviceTypeAttachmentId == snapPoint.AttachmentPointId);
                            if (attachmentPoint != null)
                            {
                                // Shifts the centre so the snapped attachment point sits exactly
                                // on its target. The (int) cast drops fractions.
                                newLocationX = (int)(snapPoint.X - attachmentPoint.Location.X);
                                newLocationY = (int)(snapPoint.Y - attachmentPoint.Location.Y);
                            }

                            break;
                    }
                }
            }

            staticFeatureM.StartX = newLocationX - width / 2;
            staticFeatureM.StartY = newLocationY - height / 2;
            staticFeatureM.EndX = newLocationX + width / 2;
            staticFeatureM.EndY = newLocationY + height / 2;

            Invalidate();
        }

        /// <summary>
        /// Works like the static move but anchors on the device position, where attachment
        /// locations are offsets from PositionX and PositionY. Example: offset (20,20) and touch
        /// (150,90) give (130,70). If an attachment at offset (15,0) then lands within 10 units of
        /// another feature's point at (146,68), the device moves to (131,68).
        /// </summary>
        private void ProcessActiveFeatureMove(Point locationPosition, SchematicFeature feature)
        {
            var mappedLogicalDevice = ((ActiveFeature)feature).MappedLogicalDevice;
            int newLocationX = locationPosition.X - feature.DownPointFromPosition.X;
            int newLocationY = locationPosition.Y - feature.DownPointFromPosition.Y;
            if (SchematicFeatures.Count(sf => sf.IsSelected) <= 1)
            {
                var snapCandidatePoints = feature.Control.AttachmentPoints.Select(ap => new SnapCandidatePoint
                {
                    PointType = SnapPointType.Attachment,
                    X = newLocationX + ap.Location.X,
                    Y = newLocationY + ap.Location.Y,
                    AttachmentPointId = ap.LogicalDeviceTypeAttachmentId
                });
                var snapPoint = GetSnap(snapCandidatePoints, mappedLogicalDevice.FeatureId);
                if (snapPoint != null)
                {
                    switch (snapPoint.PointType)
                    {
                        case SnapPointType.Attachment:
                            var attachmentPoint = feature.Control.AttachmentPoints.FirstOrDefault(ap =>
                                ap.LogicalDeviceTypeAttachmentId == snapPoint.AttachmentPointId);
                            if (attachmentPoint != null)
                            {
                                newLocationX = (int)(snapPoint.X - attachmentPoint.Location.X);
                                newLocationY = (int)(snapPoint.Y - attachmentPoint.Location.Y);
                            }

                            break;
                    }
                }
            }
            mappedLogicalDevice.PositionX = newLocationX;
            mappedLogicalDevice.PositionY = newLocationY;

            Invalidate();
        }

        /// <summary>
        /// Cycling applies only to a tap without a drag: without Ctrl the candidate becomes the
        /// only selection, with Ctrl it is added. A drag instead completes its undo step here. All
        /// per-gesture flags are reset, and SelectionChanged is raised after every Up, even when
        /// nothing changed.
        /// </summary>
        private void UpEditActions(Point locationPosition, SchematicFeature[] overFeatures)
        {
            if (_nextSelectedFeature != null && !_moved)
            {
                if (!_controlDown)
                {
                    DeselectAll();
                }

                _nextSelectedFeature.IsSelected = true;
            }

            _nextSelectedFeature = null;

            if (_moved)
            {
                RecordChangeComplete();
                _moved = false;
            }

            _changeStarted = false;
            _cursorConstraint = CursorConstraint.None;
            InvokeSelectionChange();
            Invalidate();
        }

        /// <summary>
        /// SelectionType reports which kinds of feature are selected, or None when nothing is.
        /// Multiple counts static features only, so two selected devices give Multiple false with
        /// SelectionCount 2. AnyLocked is true when any selected feature is locked.
        /// </summary>
        private void InvokeSelectionChange()
        {
            var any_static_feature_selected = SchematicFeatures.Any(sf => (sf is StaticFeature) && sf.IsSelected);
            var any_active_feature_selected = SchematicFeatures.Any(sf => (sf is ActiveFeature) && sf.IsSelected);
            var selectionCount = SchematicFeatures.Count(sf => sf.IsSelected);
            var selectionChangedEventArgs = new SelectionChangedEventArgs(this,
                new SelectionDetail
                {
                    SelectionType = SelectionType.None,
                    Multiple = false,
                    SelectionCount = selectionCount
                });

            if (any_active_feature_selected && any_static_feature_selected)
            {
                selectionChangedEventArgs.SelectionDetail.SelectionType = SelectionType.Both;
            }
            else if (any_static_feature_selected)
            {
                selectionChangedEventArgs.SelectionDetail.SelectionType = SelectionType.StaticFeature;
            }
            else if (any_active_feature_selected)
            {
                selectionChangedEventArgs.SelectionDetail.SelectionType = SelectionType.LogicalDevice;
            }

            selectionChangedEventArgs.SelectionDetail.Multiple =
                SchematicFeatures.Count(sf => (sf is StaticFeature) && sf.IsSelected) > 1;
            selectionChangedEventArgs.SelectionDetail.AnyLocked = SchematicFeatures.Any(sf => sf.IsSelected && sf.IsLocked);
            SelectionChanged?.Invoke(this, selectionChangedEventArgs);
        }

        private bool IsFeatureSelected()
        {
            return SchematicFeatures.Any(f => f.IsSelected);
        }

        /// <summary>
        /// Tries candidates in order; the first one with another feature's attachment point within
        /// 10 units wins, using the first such point in collection order rather than the nearest.
        /// The result carries the target's canvas location but the candidate's AttachmentPointId,
        /// so callers know which of their own points snapped. Example: candidate (105,200) and
        /// target (111,208) are 36 + 64 = 100 apart squared, so they snap. Returns null when no
        /// candidate is in range.
        /// </summary>
        public SnapPoint GetSnap(IEnumerable<SnapCandidatePoint> candidates, int featureId)
        {
            // Excludes the feature with the given id, whether active or static. The query is lazy
            // and runs again for each candidate.
            var otherFeatures =
                SchematicFeatures.Where(f => !(f is ActiveFeature && (f as ActiveFeature).MappedLogicalDevice.FeatureId == featureId) && !(f is StaticFeature && (f as StaticFeature).StaticFeatureM.FeatureId == featureId));
            foreach (var candidatePoint in candidates)
            {
                switch (candidatePoint.PointType)
                {
                    case SnapPointType.Start:
                        var startAttachment = otherFeatures.SelectMany(c => c.Control.AttachmentPoints)
                            .FirstOrDefault(ap =>
                                PointsSqDistance(candidatePoint.X, candidatePoint.Y, ap.CanvasLocation.X,
                                    ap.CanvasLocation.Y) <= SqSnapRange);
                        if (startAttachment != null)
                        {
                            return new SnapPoint
                            {
                                PointType = SnapPointType.Start,
                                X = startAttachment.CanvasLocation.X,
                                Y = startAttachment.CanvasLocation.Y,
                                AttachmentPointId = candidatePoint.AttachmentPointId
                            };
                        }

                        break;
                    case SnapPointType.End:
                        var endAttachment = otherFeatures.SelectMany(c => c.Control.AttachmentPoints)
                            .FirstOrDefault(ap =>
                                PointsSqDistance(candidatePoint.X, candidatePoint.Y, ap.CanvasLocation.X,
                                    ap.CanvasLocation.Y) <= SqSnapRange);
                        if (endAttachment != null)
                        {

                            return new SnapPoint
                            {
                                PointType = SnapPointType.End,
                                X = endAttachment.CanvasLocation.X,
                                Y = endAttachment.CanvasLocation.Y,
                                AttachmentPointId = candidatePoint.AttachmentPointId
                            };
                        }

                        break;
                    case SnapPointType.Attachment:
                        var attachment = otherFeatures.SelectMany(c => c.Control.AttachmentPoints).FirstOrDefault(ap =>
                            PointsSqDistance(candidatePoint.X, candidatePoint.Y, ap.CanvasLocation.X,
                                                                                  ap.CanvasLocation.Y) <= SqSnapRange);
                        if (attachment != null)
                        {
                            return new SnapPoint
                            {
                                PointType = SnapPointType.Attachment,
                                X = attachment.CanvasLocation.X,
                                Y = attachment.CanvasLocation.Y,
                                AttachmentPointId = candidatePoint.AttachmentPointId
                            };
                        }

                        break;
                }
            }

            return null;
        }

        private double PointsSqDistance(double feature1X, double feature1Y, double feature2X, double feature2Y)
        {
            return Math.Pow(Math.Abs(feature1X - feature2X), 2.0) + Math.Pow(Math.Abs(feature1Y - feature2Y), 2.0);
        }

        /// <summary>
        /// Entry point for host toolbar and keyboard actions. Move and Rotate act only when given
        /// exactly one argument, and it must be a boxed double, since unboxing an int or float
        /// throws. Modifier commands only set flags that later touches read. Unknown commands are
        /// treated as key presses.
        /// </summary>
        public void ProcessCommand(string command, object[] args)
        {
            switch (command)
            {
                case "MoveLeft":
                    {
                        if (args.Length == 1)
                        {
                            double amount = (double)args[0];
                            MoveSelected(new PointF(-((float)amount), 0));
                        }
                    }

                    break;
                case "MoveRight":
                    {
                        if (args.Length == 1)
                        {
                            double amount = (double)args[0];
                            MoveSelected(new PointF((float)amount, 0));
                        }
                    }

                    break;
                case "MoveUp":
                    {
                        if (args.Length == 1)
                        {
                            double amount = (double)args[0];
                            MoveSelected(new PointF(0, -((float)amount)));
                        }
                    }

                    break;
                case "MoveDown":
                    {
                        if (args.Length == 1)
                        {
                            double amount = (double)args[0];
                            MoveSelected(new PointF(0, (float)amount));
                        }
                    }

                    break;
                case "MatchLeft":
                    MatchLeft();
                    break;
                case "MatchRight":
                    MatchRight();
                    break;
                case "Rotate":
                    {
                        if (args.Length == 1)
                        {
                            double amount = (double)args[0];
                            RotateSelected(amount);
                        }
                    }

                    break;
                case "SetHoriz":
                    SetHorizSelected();
                    break;
                case "SetVert":
                    SetVertSelected();
                    break;
                case "SendBackward":
                    SendSelectedBackward();
                    break;
                case "SendForward":
                    SendSelectedForward();
                    break;
                case "Delete":
                    DeleteSelected();
                    break;
                case "Undo":
                    Undo();
                    break;
                case "Redo":
                    Redo();
                    break;
                case "Lock":
                    LockSelected(true);
                    break;
                case "Unlock":
                    LockSelected(false);
                    break;
                case "ShiftDown":
                    _shiftDown = true;
                    break;
                case "CtrlDown":
                    _controlDown = true;
                    break;
                case "ShiftUp":
                    _shiftDown = false;
                    break;
                case "CtrlUp":
                    _controlDown = false;
                    break;
                // Accepting changes empties both undo and redo stacks, and EditChanges reports
                // zero for both.
                case "CommitChanges":
                    SchematicFeatures.CommitChanges();
                    EditChanges?.Invoke(this, new EditChangeEventArgs(this, 0, 0));
                    break;
                case "Redraw":
                    Invalidate();
                    break;
                case "ShowKbrd":
                    // Expects a boxed bool as the first argument.
                    ShowKbrd((bool)args[0]);
                    break;
                case "SelAll":
                    SelectAll();
                    break;
                default:
                    {
                        // Unknown commands pass args[0] to every selected control as a key press.
                        if (args.Length > 0)
                        {
                            var sendRedraw = false;
                            // Taken before the key press changes the models, and kept only if it
                            // does, so undo returns to it.
                            var snapshot = new SchematicFeatureCollection(SchematicFeatures);
                            foreach (var feature in SchematicFeatures.Where(scf => scf.IsSelected))
                            {
                                // The non-short-circuit |= sends the key to every selected
                                // control; sendRedraw ends true if any of them reports a change.
                                sendRedraw |= feature.Control.OnKeyPress((KeyboardKey)args[0], _shiftDown);
                            }

                            if (sendRedraw)
                            {
                                // Pushing the earlier snapshot also clears the redo stack.
                                SchematicFeatures.Push(snapshot);
                                Invalidate();
                                RecordChangeComplete();
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Acts only on the first selected static feature: it keeps the start and the length and
        /// puts the end to the right on the same row. Start (0,0) and end (30,40) give length 50,
        /// so the end becomes (50,0). If no static feature is selected, the first selected device
        /// gets rotation 0.
        /// </summary>
        private void SetHorizSelected()
        {
            var staticFeature = StaticFeatures.FirstOrDefault(sf => sf.IsSelected);
            if (staticFeature != null)
            {
                RecordSchematicFeatureChange();
                var staticFeatureM = staticFeature.StaticFeatureM;
                var width = Math.Sqrt(Math.Pow(staticFeatureM.EndX - staticFeatureM.StartX, 2.0) + Math.Pow(staticFeatureM.EndY - staticFeatureM.StartY, 2.0));
                staticFeature.StaticFeatureM.EndY = staticFeature.StaticFeatureM.StartY;
                staticFeature.StaticFeatureM.EndX = staticFeature.StaticFeatureM.StartX + width;

                RecordChangeComplete();
                return;
            }
            var activeFeature = ActiveFeatures.FirstOrDefault(sf => sf.IsSelected);
            if (activeFeature != null)
            {
                RecordSchematicFeatureChange();
                activeFeature.MappedLogicalDevice.RotationDegrees = 0;
                RecordChangeComplete();
            }
        }

        /// <summary>
        /// Keeps the start and the length and puts the end straight above, since screen Y grows
        /// downward. Start (0,100) and end (30,140) give length 50, so the end becomes (0,50). A
        /// device gets rotation 90 instead.
        /// </summary>
        private void SetVertSelected()
        {
            var staticFeature = StaticFeatures.FirstOrDefault(sf => sf.IsSelected);
            if (staticFeature != null)
            {
                RecordSchematicFeatureChange();
                var staticFeatureM = staticFeature.StaticFeatureM;
                var width = Math.Sqrt(Math.Pow(staticFeatureM.EndX - staticFeatureM.StartX, 2.0) + Math.Pow(staticFeatureM.EndY - staticFeatureM.StartY, 2.0));
                staticFeature.StaticFeatureM.EndX = staticFeature.StaticFeatureM.StartX;
                staticFeature.StaticFeatureM.EndY = staticFeature.StaticFeatureM.StartY - width;

                RecordChangeComplete();
                return;
            }

            var activeFeature = ActiveFeatures.FirstOrDefault(sf => sf.IsSelected);
            if (activeFeature != null)
            {
                RecordSchematicFeatureChange();
                activeFeature.MappedLogicalDevice.RotationDegrees = 90;
                RecordChangeComplete();
            }
        }
        /// <summary>
        /// Toggles the soft keyboard only when the requested state differs from the flag. The flag
        /// changes only here, so it tracks the keyboard only as far as this method has changed it.
        /// </summary>
        private void ShowKbrd(bool keyboardVisible)
        {
            if (_keyboardVisible != keyboardVisible)
            {
                InputMethodManager imm = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.None);
                _keyboardVisible = keyboardVisible;
            }
        }

        /// <summary>
        /// Selects every feature, locked ones included, then reports the new selection.
        /// </summary>
        private void SelectAll()
        {
            foreach (var schematicFeature in SchematicFeatures)
            {
                schematicFeature.IsSelected = true;
            }
            InvokeSelectionChange();
            Invalidate();
        }

        /// <summary>
        /// Swaps in the collection from the redo stack and moves the current one onto history.
        /// Connections and events are refreshed as after any edit, followed by SelectionChanged.
        /// </summary>
        private void Redo()
        {
            SchematicFeatures = SchematicFeatures.Redo();
            _controlDown = false; //workaround for cnt-y
            RecordChangeComplete();
            InvokeSelectionChange();
        }

        /// <summary>
        /// Replaces the live collection with the last saved state and moves the current one onto
        /// the redo stack, so a later redo returns the same objects with their controls and
        /// selection. A state saved by Push is a copy with no controls or selection; the next Draw
        /// creates controls for it. With empty history the collection is unchanged, but the events
        /// are still raised.
        /// </summary>
        private void Undo()
        {
            SchematicFeatures = SchematicFeatures.Pop();
            _controlDown = false; //workaround for cnt-z
            RecordChangeComplete();
            InvokeSelectionChange();
        }

        /// <summary>
        /// Pushes history and raises events whenever anything is selected, even if every item
        /// already had the requested lock state. The lock is stored on the models, so snapshots
        /// keep it.
        /// </summary>
        private void LockSelected(bool locked)
        {
            var staticFeatures = StaticFeatures.Where(tk => tk.IsSelected).ToArray();
            var capabilities = ActiveFeatures.Where(cb => cb.IsSelected).ToArray();
            if (capabilities.Any() || (staticFeatures.Any()))
            {
                RecordSchematicFeatureChange();
                foreach (var staticFeature in staticFeatures)
                {
                    staticFeature.IsLocked = locked;
                }

                foreach (var capability in capabilities)
                {
                    capability.IsLocked = locked;
                }

                RecordChangeComplete();
                InvokeSelectionChange();
            }
        }

        private void DeleteSelected()
        {
            var staticFeatures = StaticFeatures.Where(tk => tk.IsSelected).ToArray();
            var capabilities = ActiveFeatures.Where(cb => cb.IsSelected).ToArray();
            // As with the Delete button, a selection that holds a locked item is not deleted.
            if ((capabilities.Any() || (staticFeatures.Any())) && !SchematicFeatures.Any(sf => sf.IsSelected && sf.IsLocked))
            {
                // Items are removed from the live collection only; the snapshot just pushed still
                // holds them for undo.
                RecordSchematicFeatureChange();
                foreach (var staticFeature in staticFeatures)
                {
                    SchematicFeatures.Remove(staticFeature);
                }

                foreach (var capability in capabilities)
                {
                    SchematicFeatures.Remove(capability);
                }
                RecordChangeComplete();
                InvokeSelectionChange();
            }
        }

        /// <summary>
        /// Swaps ZValue with the static feature just above the first selected one. With ZValues 1,
        /// 2 and 3 and the selected feature at 2, it takes 3 and the other takes 2. At the top
        /// nothing swaps, but history is still pushed and events raised. Devices are not layered
        /// this way.
        /// </summary>
        private void SendSelectedForward()
        {
            var selectedFeature = StaticFeatures.FirstOrDefault(cb => cb.IsSelected);
            if (selectedFeature != null)
            {
                RecordSchematicFeatureChange();
                var nextUpFeature = StaticFeatures.OrderBy(sf => sf.StaticFeatureM.ZValue)
                    .FirstOrDefault(sf => sf.StaticFeatureM.ZValue > selectedFeature.StaticFeatureM.ZValue);
                if (nextUpFeature != null)
                {
                    var tempZValue = nextUpFeature.StaticFeatureM.ZValue;
                    nextUpFeature.StaticFeatureM.ZValue = selectedFeature.StaticFeatureM.ZValue;
                    selectedFeature.StaticFeatureM.ZValue = tempZValue;
                }

                RecordChangeComplete();
            }
        }

        /// <summary>
        /// Mirror of SendSelectedForward, swapping with the nearest lower ZValue. With ZValues 1, 2
        /// and 3 and the selected feature at 2, it takes 1 and the other takes 2.
        /// </summary>
        private void SendSelectedBackward()
        {
            var selectedFeature = StaticFeatures.FirstOrDefault(cb => cb.IsSelected);
            if (selectedFeature != null)
            {
                RecordSchematicFeatureChange();
                var prevDownFeature = StaticFeatures.OrderByDescending(sf => sf.StaticFeatureM.ZValue)
                    .FirstOrDefault(sf => sf.StaticFeatureM.ZValue < selectedFeature.StaticFeatureM.ZValue);
                if (prevDownFeature != null)
                {
                    var tempZValue = prevDownFeature.StaticFeatureM.ZValue;
                    prevDownFeature.StaticFeatureM.ZValue = selectedFeature.StaticFeatureM.ZValue;
                    selectedFeature.StaticFeatureM.ZValue = tempZValue;
                }

                RecordChangeComplete();
            }
        }

        /// <summary>
        /// A selected device takes priority and simply adds the angle to its rotation. Otherwise
        /// the first selected static feature turns about its start point by the angle in degrees,
        /// keeping its length.
        /// </summary>
        private void RotateSelected(double rotateAngle)
        {
            var activeFeature = ActiveFeatures.FirstOrDefault(cb => cb.IsSelected);
            if (activeFeature != null)
            {
                RecordSchematicFeatureChange();
                activeFeature.MappedLogicalDevice.RotationDegrees += rotateAngle;
                RecordChangeComplete();
                return;
            }

            var staticFeature = StaticFeatures.FirstOrDefault(cb => cb.IsSelected);
            if (staticFeature != null)
            {
                RecordSchematicFeatureChange();
                // With 45, a horizontal line from (0,0) to (100,0) ends at about (70.7,70.7),
                // which is lower on screen.
                var rotateRadians = -rotateAngle * Math.PI / 180;

                var staticFeatureM = staticFeature.StaticFeatureM;
                var width = Math.Sqrt(Math.Pow(staticFeatureM.EndX - staticFeatureM.StartX, 2.0) + Math.Pow(staticFeatureM.EndY - staticFeatureM.StartY, 2.0));
                var angle = rotateRadians * Math.Round(Math.Asin((staticFeatureM.StartY - staticFeatureM.EndY) / width) / rotateRadians);
                if (staticFeatureM.StartX > staticFeatureM.EndX)
                {
                    angle = Math.PI - angle;
                }
                var newAngle = angle + rotateRadians;
                staticFeatureM.EndX = staticFeatureM.StartX + width * Math.Cos(newAngle);
                staticFeatureM.EndY = staticFeatureM.StartY - width * Math.Sin(newAngle);
                RecordChangeComplete();
            }
        }

        /// <summary>
        /// Finds the rightmost x among the selected static features, using whichever end lies
        /// further right, and moves that end of each feature to it. Example: A from x 0 to 50 and B
        /// from 80 back to 20 give 80, so A's EndX and B's StartX become 80. Only x changes, so
        /// slanted features change length and angle.
        /// </summary>
        private void MatchRight()
        {
            var selectedStaticFeatures = StaticFeatures.Where(sf => sf.IsSelected);
            // With no static feature selected there is nothing to match, and no history is pushed.
            if (!selectedStaticFeatures.Any())
                return;
            RecordSchematicFeatureChange();
            var max = selectedStaticFeatures.Max(sf => sf.StaticFeatureM.EndX >= sf.StaticFeatureM.StartX ? sf.StaticFeatureM.EndX : sf.StaticFeatureM.StartX);
            foreach (var selectedStaticFeature in selectedStaticFeatures)
            {
                if (selectedStaticFeature.StaticFeatureM.EndX >= selectedStaticFeature.StaticFeatureM.StartX)
                {
                    selectedStaticFeature.StaticFeatureM.EndX = max;
                }
                else
                {
                    selectedStaticFeature.StaticFeatureM.StartX = max;
                }
            }

            RecordChangeComplete();
        }

        /// <summary>
        /// Mirror of MatchRight using the leftmost end. With the same A and B the minimum is 0, so
        /// A's StartX stays 0 and B's EndX becomes 0.
        /// </summary>
        private void MatchLeft()
        {
            var selectedStaticFeatures = StaticFeatures.Where(sf => sf.IsSelected);
            if (!selectedStaticFeatures.Any())
                return;
            RecordSchematicFeatureChange();
            var min = selectedStaticFeatures.Min(sf => sf.StaticFeatureM.StartX <= sf.StaticFeatureM.EndX ? sf.StaticFeatureM.StartX : sf.StaticFeatureM.EndX);
            foreach (var selectedStaticFeature in selectedStaticFeatures)
            {
                if (selectedStaticFeature.StaticFeatureM.StartX <= selectedStaticFeature.StaticFeatureM.EndX)
                {
                    selectedStaticFeature.StaticFeatureM.StartX = min;
                }
                else
                {
                    selectedStaticFeature.StaticFeatureM.EndX = min;
                }
            }

            RecordChangeComplete();
        }

        /// <summary>
        /// Shifts both end points of selected static features, and the positions of selected
        /// devices, by the same amount in one undo step, without snapping. MoveLeft with 5 gives
        /// (−5,0).
        /// </summary>
        private void MoveSelected(PointF shiftAmount)
        {
            var selectedStaticFeatures = StaticFeatures.Where(sf => sf.IsSelected);
            var selectedCapabilities = ActiveFeatures.Where(af => af.IsSelected);
            // As in a drag, a selection that holds a locked item does not move.
            if ((selectedStaticFeatures.Any() || selectedCapabilities.Any()) && !SchematicFeatures.Any(sf => sf.IsSelected && sf.IsLocked))
            {
                RecordSchematicFeatureChange();
                foreach (var selectedStaticFeature in selectedStaticFeatures)
                {
                    selectedStaticFeature.StaticFeatureM.StartX += shiftAmount.X;
                    selectedStaticFeature.StaticFeatureM.StartY += shiftAmount.Y;
                    selectedStaticFeature.StaticFeatureM.EndX += shiftAmount.X;
                    selectedStaticFeature.StaticFeatureM.EndY += shiftAmount.Y;
                }

                foreach (var selectedCapability in selectedCapabilities)
                {
                    selectedCapability.MappedLogicalDevice.PositionX += shiftAmount.X;
                    selectedCapability.MappedLogicalDevice.PositionY += shiftAmount.Y;
                }

                RecordChangeComplete();
            }
        }

        public override bool OnDragEvent(DragEvent e)
        {
            return base.OnDragEvent(e);
        }

        /// <summary>
        /// Tests against a box centred on the device position: half the control size plus 20 units
        /// on each side, with exclusive edges. Position (100,100) and size 40 by 20 accept x in
        /// (60,140) and y in (70,130). A device without a control is never hit.
        /// </summary>
        private bool IsInCapability(ActiveFeature capability, Point locationPosition)
        {
            if (capability.Control != null)
            {
                if ((locationPosition.X > capability.MappedLogicalDevice.PositionX - capability.Control.Size.Width / 2 - HorizontalTouchMargin)
                    && (locationPosition.X < capability.MappedLogicalDevice.PositionX + capability.Control.Size.Width / 2 + HorizontalTouchMargin)
                    && (locationPosition.Y > capability.MappedLogicalDevice.PositionY - capability.Control.Size.Height / 2 - VerticalTouchMargin)
                    && (locationPosition.Y < capability.MappedLogicalDevice.PositionY + capability.Control.Size.Height / 2 + VerticalTouchMargin))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Acts only outside edit mode, and raises Tapped only when the view is Enabled. With
        /// nothing selected, a tap selects the track-route static features under it. With a
        /// selection, route features of either kind under the tap join it, MLDGroupTapped is raised
        /// with the selected FeatureIds, and the selection is cleared. In both cases the first
        /// device under the tap, tested with the wider IsInCapability box, that reports a non-empty
        /// tap function raises MLDTapped.
        /// </summary>
        public virtual bool OnSingleTapUp(MotionEvent e)
        {
            if (!EditMode)
            {
                var locationPosition = DescalePoint(e.GetX(), e.GetY());
              
                if (Enabled)
                {
                    Tapped?.Invoke(this, new TrackMapControlEventArgs(this));
                }

                var overFeatures = SchematicFeatures.Where(sf => sf.IsInFeature(locationPosition, EditMode));
                var overActiveFeatures = ActiveFeatures.Where(cb => IsInCapability(cb, locationPosition));
                var selectedFeatures = SchematicFeatures.Where(sf => sf.IsSelected);

                if (selectedFeatures.Any())
                {
                    foreach (var featureToSelect in overFeatures.Where(f =>
                        (f as ActiveFeature)?.MappedLogicalDevice?.IsTrackRoute == true ||
                        (f as StaticFeature)?.StaticFeatureM?.IsTrackRoute == true))
                    {
                        featureToSelect.IsSelected = true;
                    }

                    var featureIds = selectedFeatures.Select(sf =>
                        (sf is ActiveFeature)
                            ? (sf as ActiveFeature).MappedLogicalDevice.FeatureId
                            : (sf as StaticFeature).StaticFeatureM.FeatureId);

                    MLDGroupTapped?.Invoke(this, new MappedLogicalDeviceGroupTappedEventArgs(this, featureIds));
                    DeselectAll();
                    Invalidate();
                }
                else
                {
                    DeselectAll();
                    foreach (var featureToSelect in overFeatures.Where(f =>
                        (f as StaticFeature)?.StaticFeatureM?.IsTrackRoute == true))
                    {
                        featureToSelect.IsSelected = true;
                    }

                    Invalidate();
                }

                foreach (var overActiveFeature in overActiveFeatures)
                {
                    var tapFunction =
                        overActiveFeature.Control.GetActiveTapFunction(locationPosition);
                    if (!string.IsNullOrEmpty(tapFunction))
                    {
                        MLDTapped?.Invoke(this,
                            new MappedLogicalDeviceTappedEventArgs(this,
                                overActiveFeature.MappedLogicalDevice, tapFunction));
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Clears the flags only and raises no SelectionChanged, so callers report the change
        /// themselves where needed.
        /// </summary>
        private void DeselectAll()
        {
            foreach (var feature in SchematicFeatures)
            {
                feature.IsSelected = false;
            }
        }

        /// <summary>
        /// In edit mode each selected control gets OnLongPressed first; LongPress is raised in both
        /// modes.
        /// </summary>
        public virtual void OnLongPress(MotionEvent e)
        {
            if (EditMode)
            {
                foreach (var feature in SchematicFeatures.Where(sf => sf.IsSelected))
                {
                    feature.Control.OnLongPressed();
                }
            }

            LongPress?.Invoke(this, new TrackMapControlEventArgs(this));
        }

        /// <summary>
        /// Pans unless in edit mode with a selection or with Shift held, where a drag moves
        /// features or draws the rubber band instead. The distances are subtracted, so distanceX of
        /// −10 shifts the map 10 pixels right.
        /// </summary>
        public virtual void OnScroll(float distanceX, float distanceY)
        {
            if (!EditMode || (!(IsFeatureSelected()) && !_shiftDown))
            {
                _scrollX -= distanceX;
                _scrollY -= distanceY;
                UpdateScaleMatrices();
                Invalidate();
            }
        }

        /// <summary>
        /// Halves the pinch step before applying it, then clamps the result. A factor of 1.2
        /// becomes 1.1, so scale 1.9 would reach 2.09 and is held at 2.0. The focus takes the
        /// latest pinch centre, and _scaleChange makes OnTouchEvent stop the event.
        /// </summary>
        public virtual void OnScale(float scaleFactor, float focusX, float focusY)
        {
            var newScaleSmooth = 1 + 0.5 * (scaleFactor - 1);
            var newScale = _scale * newScaleSmooth;
            if (newScale < 0.5)
            {
                _scale = 0.5f;
            }
            else if (newScale > 2.0)
            {
                _scale = 2.0f;
            }
            else
            {
                _scale = newScale;
            }
            _scaleChange = true;
            _scaleFocusX = focusX;
            _scaleFocusY = focusY;
            UpdateScaleMatrices();
            Invalidate();
        }

        private Point ScalePoint(float x, float y)
        {
            // transform canvas coordinates to a coordinate on the screen
            float[] arr = { x, y };
            _scaleMatrix.MapPoints(arr);
            return new Point((int)arr[0], (int)arr[1]);
        }

        private RectF DescaleRect(RectF rectF)
        {
            // transform coordinates on the screen to canvas coordinates 
            float[] arr = { rectF.Left, rectF.Top, rectF.Right, rectF.Bottom };
            _descaleMatrix.MapPoints(arr);
            return new RectF(arr[0], arr[1], arr[2], arr[3]);
        }

        private Point DescalePoint(float x, float y)
        {
            // transform a coordinate on the screen to canvas coordinates
            float[] arr = { x, y };
            _descaleMatrix.MapPoints(arr);
            return new Point((int)arr[0], (int)arr[1]);
        }

        /// <summary>
        /// Rebuilds the screen mapping as a translate by the scroll followed by a scale about the
        /// focus, the same order Draw uses, and inverts it for touches. It must run after any
        /// change to scroll, scale or focus, or touches will map to the wrong canvas points.
        /// </summary>
        private void UpdateScaleMatrices()
        {
            _scaleMatrix = new Matrix();
            _descaleMatrix = new Matrix();
            _scaleMatrix.SetTranslate((float)_scrollX, (float)_scrollY);
            _scaleMatrix.PostScale((float)_scale, (float)_scale, (float)_scaleFocusX, (float)_scaleFocusY);
            _scaleMatrix.Invert(_descaleMatrix);
        }

        /// <summary>
        /// Base for every event argument here; carries the control that raised the event.
        /// </summary>
        public class TrackMapControlEventArgs : EventArgs
        {
            public TrackMapControlEventArgs(TrackMapControl trackMapControl)
            {
                this.TrackMapControl = trackMapControl;
            }
            public TrackMapControl TrackMapControl { get; set; }
        }

        public class MappedLogicalDeviceTappedEventArgs : TrackMapControlEventArgs
        {
            public MappedLogicalDeviceTappedEventArgs(TrackMapControl trackMapControl, MappedLogicalDeviceVM mappedLogicalDeviceVM, string tapFunction) : base(
                trackMapControl)
            {
                this.MappedLogicalDeviceVM = mappedLogicalDeviceVM;
                this.TapFunction = tapFunction;
            }

            public MappedLogicalDeviceVM MappedLogicalDeviceVM { get; set; }
            public string TapFunction { get; set; }
        }

        public class MappedLogicalDeviceGroupTappedEventArgs : TrackMapControlEventArgs
        {
            public MappedLogicalDeviceGroupTappedEventArgs(TrackMapControl trackMapControl,
                IEnumerable<int> featureIds) : base(
                trackMapControl)
            {
                this.FeatureIds = featureIds;
            }

            public IEnumerable<int> FeatureIds { get; set; }
        }

        /// <summary>
        /// EditChangeCount and RedoCount are the history and redo stack sizes when the event was
        /// raised; both are zero after CommitChanges.
        /// </summary>
        public class EditChangeEventArgs : TrackMapControlEventArgs
        {
            public EditChangeEventArgs(TrackMapControl trackMapControl, int editChangeCount, int redoCount) : base(
                trackMapControl)
            {
                this.EditChangeCount = editChangeCount;
                this.RedoCount = redoCount;
            }

            public int EditChangeCount { get; set; }
            public int RedoCount { get; set; }
        }

        public class SelectionChangedEventArgs : TrackMapControlEventArgs
        {
            public SelectionChangedEventArgs(TrackMapControl trackMapControl,
                SelectionDetail selectionDetail) : base(
                trackMapControl)
            {
                this.SelectionDetail = selectionDetail;
            }

            public SelectionDetail SelectionDetail { get; set; }
        }

        public delegate void EditChangeEventHandler(object sender, EditChangeEventArgs args);
        public delegate void ExitFunctionEventHandler(object sender, TrackMapControlEventArgs args);
        public delegate void LongPressEventHandler(object sender, TrackMapControlEventArgs args);
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);
        public delegate void TappedEventHandler(object sender, TrackMapControlEventArgs args);
        public delegate void TappedMLDEventHandler(object sender, MappedLogicalDeviceTappedEventArgs args);
        public delegate void TappedMLDGroupEventHandler(object sender, MappedLogicalDeviceGroupTappedEventArgs args);
        public delegate void ValueChangedEventHandler(object sender, TrackMapControlEventArgs args);

        /// <summary>
        /// None marks handles that do not snap. Start and End are a line's end pads, and Attachment
        /// is a point on a dragged feature.
        /// </summary>
        public enum SnapPointType
        {
            None,
            Start,
            End,
            Attachment
        }

        /// <summary>
        /// Result of GetSnap: the target location in canvas units, together with the moving
        /// feature's own attachment id.
        /// </summary>
        public class SnapPoint
        {
            public SnapPointType PointType { get; set; }
            public double X { get; set; }
            public double Y { get; set; }

            public int AttachmentPointId { get; set; }
        }

        /// <summary>
        /// A point the moving feature offers for snapping, in canvas units. AttachmentPointId stays
        /// 0 for end pads.
        /// </summary>
        public class SnapCandidatePoint
        {
            public SnapPointType PointType { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public int AttachmentPointId { get; set; }
        }

        /// <summary>
        /// Wraps one model with its lazily created control and per-gesture UI state. Selection
        /// lives here and is mirrored to the control; the lock lives in the model.
        /// </summary>
        public abstract class SchematicFeature
        {
            bool _isSelected;
            public TrackMapItemControl Control { get; set; }
            /// <summary>
            /// Offset of the Down point from the feature's anchor, or a handle's hit delta.
            /// DownEditActions sets it, and every drag step reads it.
            /// </summary>
            public Point DownPointFromPosition;
            public Point DownPointFromEnd;
            public abstract bool IsLocked { get; set; }
            public abstract bool IsInFeature(Point locationPosition, bool isEditMode);

            /// <summary>
            /// Each assignment pushes the value to the control, so the selection shows without
            /// waiting for Draw.
            /// </summary>
            public bool IsSelected
            {
                get => _isSelected;
                set
                {
                    _isSelected = value;
                    OnSelectedChanged(_isSelected);
                }
            }

            protected virtual void OnSelectedChanged(bool isSelected)
            {
                if (Control != null)
                {
                    Control.Selected = isSelected;
                }
            }

            /// <summary>
            /// Delegates hit testing to the control, so a control must already exist.
            /// </summary>
            internal HandleHit IsInHandlePad(Point locationPosition, bool isEditMode)
            {
                return Control.IsInHandlePad(locationPosition, isEditMode);
            }
        }

        /// <summary>
        /// A two-point feature; hit testing goes through its control, so it needs one.
        /// </summary>
        public class StaticFeature : SchematicFeature
        {
            public StaticFeatureM StaticFeatureM { get; set; }
            public override bool IsInFeature(Point locationPosition, bool isEditMode)
            {
                return Control.IsInFeature(locationPosition, isEditMode);
            }

            public override bool IsLocked
            {
                get => StaticFeatureM?.Locked ?? false;
                set
                {
                    if (StaticFeatureM != null)
                    {
                        StaticFeatureM.Locked = value;
                    }
                }
            }
        }

        /// <summary>
        /// A placed logical device. Until Draw gives it a control, it reports no hit.
        /// </summary>
        public class ActiveFeature : SchematicFeature
        {
            public MappedLogicalDeviceVM MappedLogicalDevice { get; set; }
            public string RepresentationAssy { get; set; }

            public override bool IsInFeature(Point locationPosition, bool isEditMode)
            {
                return Control != null && Control.IsInFeature(locationPosition, isEditMode);
            }

            public override bool IsLocked
            {
                get => MappedLogicalDevice?.Locked ?? false;
                set
                {
                    if (MappedLogicalDevice != null)
                    {
                        MappedLogicalDevice.Locked = value;
                    }
                }
            }
        }

        /// <summary>
        /// Bounded undo stack. When it holds 20 states, the oldest 10 are dropped before the new
        /// one is added, taking it from 20 to 11. _length mirrors Count for items added through
        /// Push.
        /// </summary>
        public class SchematicStack : List<SchematicFeatureCollection>
        {
            private const int MaximumLength = 20;
            private const int MinimumLength = 10;

            private int _length;

            public void Push(SchematicFeatureCollection schematicFeatureCollection)
            {
                if (_length >= MaximumLength)
                {
                    RemoveRange(0, MinimumLength);
                    _length -= MinimumLength;
                }

                Add(schematicFeatureCollection);
                _length += 1;
            }

            public int Length => _length;

            /// <summary>
            /// Removes and returns the newest state, or returns null when empty.
            /// </summary>
            public SchematicFeatureCollection Pop()
            {
                if (_length > 0)
                {
                    _length--;
                    var last = this[_length];
                    RemoveAt(_length);
                    return last;
                }

                return null;
            }

            /// <summary>
            /// Declared with new, so this version, which also zeroes _length, runs only when called
            /// through a SchematicStack reference.
            /// </summary>
            public new void Clear()
            {
                _length = 0;
                base.Clear();
            }
        }

        /// <summary>
        /// The live feature list plus references to the shared history and redo stacks. Every copy
        /// it makes and every state it returns uses the same two stacks.
        /// </summary>
        public class SchematicFeatureCollection : List<SchematicFeature>
        {
            private SchematicStack _history;
            private SchematicStack _redo;

            public int UndoLength
            {
                get => _history.Count();
            }
            public int RedoLength
            {
                get => _redo.Count();
            }

            public SchematicFeatureCollection(SchematicStack history, SchematicStack redo)
            {
                _history = history;
                _redo = redo;
            }

            /// <summary>
            /// Builds new features around copies of each model, made by the models' copy
            /// constructors, and shares the stacks. Controls, selection, RepresentationAssy and
            /// drag offsets are not carried over, so a snapshot starts unselected and without
            /// controls. Any feature that is not static is copied as an ActiveFeature.
            /// </summary>
            public SchematicFeatureCollection(SchematicFeatureCollection original)
            {
                _history = original._history;
                _redo = original._redo;
                var schematicFeatures = original.Select(sf =>
                {
                    if (sf is StaticFeature)
                    {
                        var staticFeature = sf as StaticFeature;
                        return (SchematicFeature)new StaticFeature
                        {
                            StaticFeatureM = new StaticFeatureM(staticFeature.StaticFeatureM)
                        };
                    }
                    else
                    {
                        var capability = sf as ActiveFeature;
                        return new ActiveFeature
                        {
                            MappedLogicalDevice = new MappedLogicalDeviceVM(capability.MappedLogicalDevice)
                        };
                    }
                }).ToArray();
                AddRange(schematicFeatures);
            }


            /// <summary>
            /// Lazy filters over the list, in its current order.
            /// </summary>
            public IEnumerable<StaticFeature> StaticFeatures()
            {
                return this.Where(sf => sf is StaticFeature).Select(sf => sf as StaticFeature);
            }

            public void RemoveStaticFeatures()
            {
                // ToList takes a copy first, because removing from a List while enumerating it
                // throws.
                foreach (var staticFeature in StaticFeatures().ToList())
                {
                    Remove(staticFeature);
                }
            }

            public IEnumerable<ActiveFeature> ActiveFeatures()
            {
                return this.Where(sf => sf is ActiveFeature).Select(sf => sf as ActiveFeature);
            }


            public void RemoveCapabilities()
            {
                foreach (var activeFeature in ActiveFeatures().ToList())
                {
                    Remove(activeFeature);
                }
            }

            /// <summary>
            /// Saves a copy of the current state, or the snapshot given, and clears redo, so any
            /// new edit throws away the redo branch. Call it before changing the models, because
            /// the copy is taken at call time.
            /// </summary>
            public void Push(SchematicFeatureCollection snapshot = null)
            {
                _history.Push(snapshot ?? new SchematicFeatureCollection(this));
                _redo.Clear();
            }

            /// <summary>
            /// With no history, returns itself and leaves redo alone. Otherwise the live collection
            /// goes onto redo, and the last saved state is returned for the caller to adopt.
            /// </summary>
            public SchematicFeatureCollection Pop()
            {
                if (_history.Length == 0)
                {
                    return this;
                }

                _redo.Push(this);
                return _history.Pop();
            }

            /// <summary>
            /// Mirror of Pop. It uses the stack's own Push, so the redo stack is not cleared here.
            /// </summary>
            public SchematicFeatureCollection Redo()
            {
                if (_redo.Length == 0)
                {
                    return this;
                }

                _history.Push(this);
                return _redo.Pop();
            }

            /// <summary>
            /// Drops every saved state; afterwards Undo and Redo return the collection unchanged.
            /// </summary>
            public void CommitChanges()
            {
                _history.Clear();
                _redo.Clear();
            }
        }
    }
}
