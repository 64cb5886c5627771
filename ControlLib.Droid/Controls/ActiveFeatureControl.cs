using Android.Content;
using Android.Graphics;
using Contract.Model;
using System.Collections.Generic;
using System.ComponentModel;

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Base of the controls that show a mapped logical device. The device's PositionX/Y is the
    /// Centroid and its RotationDegrees turns the figure.
    /// </summary>
    public abstract class ActiveFeatureControl : TrackMapItemControl
    {
        private MappedLogicalDeviceVM _mappedLogicalDevice;

        protected ActiveFeatureControl(Context context) : base(context)
        {
        }

        /// <summary>
        /// Setting it binds the attributes first, so that the handler finds them bound when an
        /// "Attributes" change arrives, then subscribes the handler once.
        /// </summary>
        public MappedLogicalDeviceVM MappedLogicalDevice
        {
            get => _mappedLogicalDevice;
            set
            {
                _mappedLogicalDevice = value;
                OnAttributesChanged();
                _mappedLogicalDevice.AddPropChangedHandlerOnce(MappedLogicalDeviceVM_PropertyChanged);
                OnMappedLogicalDeviceChanged();
            }
        }

        protected IEnumerable<LogicalDeviceAttributeVM> Attributes => MappedLogicalDevice.Attributes;

        protected override PointD Centroid => new PointD(MappedLogicalDevice.PositionX, MappedLogicalDevice.PositionY);

        protected override double RotationDegrees => MappedLogicalDevice.RotationDegrees;

        protected override int FeatureId => MappedLogicalDevice.FeatureId;

        protected virtual void OnAttributesChanged()
        {
        }

        protected virtual void MappedLogicalDeviceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnMappedLogicalDeviceChanged()
        {
        }
    }

    /// <summary>
    /// Base of track pieces with a device (turnouts, crossings). Their figure spans 0..GetWidth()
    /// by 0..GetHeight() with the device position at its middle.
    /// </summary>
    public abstract class TrackFeatureControl : ActiveFeatureControl
    {
        protected TrackFeatureControl(Context context) : base(context)
        {
        }

        protected virtual Color TrackColor => Color.Black;

        protected virtual float TrackLineWidth => 8;

        /// <summary>
        /// The canvas point of a figure point, unrotated: Draw turns the canvas, and
        /// AttachmentPoints turn the attachments, by the device's rotation. For example, figure
        /// (100, 0) of a 100 by 40 figure at position (300, 200) is (350, 180).
        /// </summary>
        protected Point FigurePoint(double x, double y)
        {
            return new Point((int)System.Math.Round(Centroid.X - GetWidth() / 2 + x),
                (int)System.Math.Round(Centroid.Y - GetHeight() / 2 + y));
        }

        protected void DrawLine(Canvas canvas, Point start, Point end, Paint paint)
        {
            canvas.DrawLine(start.X, start.Y, end.X, end.Y, paint);
        }
    }
}
