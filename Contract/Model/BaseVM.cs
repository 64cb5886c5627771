/*
 * Keeps the services and page model in static fields that all view model instances share, and
 * raises change notifications for bindings. Constructors that take services overwrite the shared
 * values for every instance, so the last one built wins. The parameterless constructor leaves them
 * as they are.
 */
using Contract.Interface;
using Contract.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Contract.Model
{
    public class BaseVM : INotifyPropertyChanged
    {
        // singleton services
        static IWifiControllerService _wifiControllerService;
        static ITowerRepository _repository;
        static PageModel _pageModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public static IWifiControllerService WifiControllerService { get { return _wifiControllerService; } set { _wifiControllerService = value; } }
        public static ITowerRepository Repository { get { return _repository; } set { _repository = value; } }
        public static PageModel PageModelStatic { get { return _pageModel; } set { _pageModel = value; } }
        /// <summary>
        /// This is an instance view of the shared static, so bindings on any instance see whatever
        /// PageModelStatic was last set to.
        /// </summary>
        public PageModel PageModel { get { return _pageModel; } }

        public static ResourceManager Resources { get; set; }
        public BaseVM()
        {
        }

        /// <summary>
        /// This sets only the two services, so a page model stored earlier stays in place.
        /// </summary>
        public BaseVM(IWifiControllerService wifiControllerService, ITowerRepository repository)
        {
            _wifiControllerService = wifiControllerService;
            _repository = repository;
        }

        public BaseVM(IWifiControllerService wifiControllerService, ITowerRepository repository, PageModel pageModel)
        {
            _wifiControllerService = wifiControllerService;
            _repository = repository;
            _pageModel = pageModel;
        }

        protected void NotifyPropertyChanged(String property)
        {
            // With no subscribers the event is null, and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        public void AddPropChangedHandlerOnce(PropertyChangedEventHandler handler)
        {
            // This check comes first because calling GetInvocationList on a null event would
            // throw.
            if (PropertyChanged != null)
            {
                // A handler already in the list is skipped, so repeated calls do not make it run
                // several times per change.
                if(!PropertyChanged.GetInvocationList().Contains(handler))
                    PropertyChanged += handler;
            }
            else
                PropertyChanged += handler;
        }
    }
}
