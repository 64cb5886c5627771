using System;
using System.Collections.Generic;
using Contract.Miscellaneous;
using Contract.Model;
using Xamarin.Forms;

namespace ControlLib.Controls
{
    /// <summary>
    /// The Forms side of the track map. The page sets the map's content here and sends its
    /// commands through FireCommandEvent; the Android renderer draws it on the native map view,
    /// follows the properties through PropertyChanged, runs the commands it gets from CommandFired
    /// and reports what happens on the map through the Send* methods, which raise the events the
    /// page handles.
    /// </summary>
    public class TrackMapControl : View
    {
        public class MappedLogicalDeviceTappedEventArgs : EventArgs
        {
            public MappedLogicalDeviceTappedEventArgs(MappedLogicalDeviceVM mappedLogicalDeviceVM, string tapFunction)
            {
                MappedLogicalDeviceVM = mappedLogicalDeviceVM;
                TapFunction = tapFunction;
            }

            public MappedLogicalDeviceVM MappedLogicalDeviceVM { get; set; }
            public string TapFunction { get; set; }
        }

        public class MappedLogicalDeviceGroupTappedEventArgs : EventArgs
        {
            public MappedLogicalDeviceGroupTappedEventArgs(IEnumerable<int> featureIds)
            {
                FeatureIds = featureIds;
            }

            public IEnumerable<int> FeatureIds { get; set; }
        }

        /// <summary>
        /// A command for the native map: its name and arguments, as given to FireCommandEvent.
        /// </summary>
        public class CommandEventArgs : EventArgs
        {
            public CommandEventArgs(string command, object[] args)
            {
                Command = command;
                Args = args;
            }

            public string Command { get; }
            public object[] Args { get; }
        }

        public event EventHandler<CommandEventArgs> CommandFired;

        public event EventHandler<MappedLogicalDeviceTappedEventArgs> MLDTapped;
        public event EventHandler<MappedLogicalDeviceGroupTappedEventArgs> MLDGroupTapped;
        public event EventHandler ExitFunction;
        /// <summary>
        /// The edit count (changes that can be undone) and the redo count.
        /// </summary>
        public event Action<int, int> EditChanges;
        public event Action<SelectionDetail> SelectionChanged;

        bool _editMode;
        int _regionMapId;
        int _lastFeatureId;
        IEnumerable<StaticFeatureM> _staticFeatures;
        IEnumerable<MappedLogicalDeviceVM> _logicalDevices;
        IEnumerable<FeatureConnectM> _featureConnections;
        ToolboxItem _selectedToolboxItem;

        public bool EditMode
        {
            get => _editMode;
            set { _editMode = value; OnPropertyChanged(); }
        }

        public int RegionMapId
        {
            get => _regionMapId;
            set { _regionMapId = value; OnPropertyChanged(); }
        }

        public int LastFeatureId
        {
            get => _lastFeatureId;
            set { _lastFeatureId = value; OnPropertyChanged(); }
        }

        public IEnumerable<StaticFeatureM> StaticFeatures
        {
            get => _staticFeatures;
            set { _staticFeatures = value; OnPropertyChanged(); }
        }

        public IEnumerable<MappedLogicalDeviceVM> LogicalDevices
        {
            get => _logicalDevices;
            set { _logicalDevices = value; OnPropertyChanged(); }
        }

        public IEnumerable<FeatureConnectM> FeatureConnections
        {
            get => _featureConnections;
            set { _featureConnections = value; OnPropertyChanged(); }
        }

        public ToolboxItem SelectedToolboxItem
        {
            get => _selectedToolboxItem;
            set { _selectedToolboxItem = value; OnPropertyChanged(); }
        }

        public void FireCommandEvent(string command, params object[] args)
        {
            CommandFired?.Invoke(this, new CommandEventArgs(command, args));
        }

        public void SendMLDTapped(MappedLogicalDeviceVM mappedLogicalDeviceVM, string tapFunction)
        {
            MLDTapped?.Invoke(this, new MappedLogicalDeviceTappedEventArgs(mappedLogicalDeviceVM, tapFunction));
        }

        public void SendMLDGroupTapped(IEnumerable<int> featureIds)
        {
            MLDGroupTapped?.Invoke(this, new MappedLogicalDeviceGroupTappedEventArgs(featureIds));
        }

        public void SendExitFunction()
        {
            ExitFunction?.Invoke(this, EventArgs.Empty);
        }

        public void SendEditChanges(int editChangeCount, int redoCount)
        {
            EditChanges?.Invoke(editChangeCount, redoCount);
        }

        public void SendSelectionChanged(SelectionDetail selectionDetail)
        {
            SelectionChanged?.Invoke(selectionDetail);
        }
    }
}
