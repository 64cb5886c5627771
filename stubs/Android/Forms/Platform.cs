// Stand-in for Xamarin.Forms.Platform.Android (FormsAppCompatActivity, ViewRenderer, Platform),
// written for this project. Views without an exported renderer have no native view here; the
// page is laid out to a fixed screen size and alerts are printed and answered by the host.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application _application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>Makes the app current and shows its MainPage (and any later MainPage).</summary>
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Platform.ShowPage(this, application.MainPage);
            };
            Platform.ShowPage(this, application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _application?.SendStart();
        }

        /// <summary>
        /// An alert on screen takes Back as its cancel; otherwise the page decides, and if it does not
        /// handle it the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Platform.AnswerAlert(false))
                return;
            if (_application?.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        /// <summary>The native view that shows the element (a ViewRenderer's Control).</summary>
        AView View { get; }

        void SetElement(VisualElement element);
    }

    /// <summary>
    /// Shows a Forms view with a native view (Control) sized like the element.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : AView, IVisualElementRenderer
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => Control;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= ElementPropertyChanged;
                oldElement.SizeChanged -= OnElementSizeChanged;
            }
            Element = (TView)element;
            if (Element != null)
            {
                Element.PropertyChanged += ElementPropertyChanged;
                Element.SizeChanged += OnElementSizeChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>Attaches the native view: it takes the element's size and IsEnabled and is drawn.</summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            LayoutControl();
            if (Element != null)
                control.Enabled = Element.IsEnabled;
            control.Invalidate();
        }

        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName && Control != null)
                Control.Enabled = Element.IsEnabled;
            OnElementPropertyChanged(sender, e);
        }

        private void OnElementSizeChanged(object sender, EventArgs e)
        {
            LayoutControl();
        }

        private void LayoutControl()
        {
            if (Control != null && Element != null)
                Control.Layout(0, 0, (int)Math.Max(0, Element.Width), (int)Math.Max(0, Element.Height));
        }
    }

    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers =
            new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private static readonly ConditionalWeakTable<Page, object> Shown = new ConditionalWeakTable<Page, object>();
        private static readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        private static readonly object AlertSubscriber = new object();
        private static bool _subscribed;

        /// <summary>Host: the screen in device-independent units (one unit is one pixel); set before LoadApplication.</summary>
        public static double ScreenWidth { get; set; } = 1280;
        public static double ScreenHeight { get; set; } = 800;

        /// <summary>The renderer made for an element that has an exported renderer, else null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return element != null && Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        /// <summary>Host: the alert on top of the screen (the last one shown and not answered), or null.</summary>
        public static AlertArguments PendingAlert
        {
            get
            {
                lock (Alerts)
                    return Alerts.LastOrDefault();
            }
        }

        /// <summary>
        /// Host: presses a button of the alert on top, on the UI thread: accept (yes) or cancel (no).
        /// An alert with only a cancel button answers false either way. False if no alert is shown.
        /// </summary>
        public static bool AnswerAlert(bool accept)
        {
            AlertArguments alert;
            lock (Alerts)
            {
                alert = Alerts.LastOrDefault();
                if (alert == null)
                    return false;
                Alerts.Remove(alert);
            }
            global::Android.OS.Looper.MainLooper.Invoke(() => alert.SetResult(accept && alert.Accept != null));
            return true;
        }

        internal static void ShowPage(AContext context, Page page)
        {
            if (!_subscribed)
            {
                _subscribed = true;
                MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (sender, alert) =>
                {
                    Console.WriteLine("ALERT " + alert.Title + " | " + alert.Message + " | " + alert.Accept + " | " + alert.Cancel);
                    lock (Alerts)
                        Alerts.Add(alert);
                });
            }
            if (page == null)
                return;
            if (!Shown.TryGetValue(page, out _))
            {
                Shown.Add(page, null);
                page.DescendantAdded += (sender, e) => Attach(context, e.Element);
            }
            Attach(context, page);
            foreach (var element in page.Descendants().ToList())
                Attach(context, element);
            page.SendAppearing();
            page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
        }

        /// <summary>
        /// As the platform does when an element is added: makes its renderer if one is exported for
        /// its type and marks it ready for layout.
        /// </summary>
        private static void Attach(AContext context, Element element)
        {
            if (!(element is VisualElement visual) || visual.IsPlatformEnabled)
                return;
            var rendererType = Registrar.Registered.GetHandlerTypeForObject(visual);
            if (rendererType != null && typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
            {
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, context);
                Renderers.AddOrUpdate(visual, renderer);
                renderer.SetElement(visual);
            }
            visual.IsPlatformEnabled = true;
        }
    }
}
