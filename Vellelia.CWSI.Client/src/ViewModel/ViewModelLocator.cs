/*
 * Makes the MVVM Light SimpleIoc container the global service locator and exposes the view models
 * as properties for XAML binding. The constructor registers the Design* implementations when
 * running in a designer and the runtime implementations otherwise. It then registers the view
 * models, whose constructor parameters SimpleIoc fills from these registrations. Each property
 * resolves through ServiceLocator.Current, and SimpleIoc caches the default instance, so repeated
 * reads return the same object. Cleanup disposes the serial port service held by the container.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

using Vellelia.CWSI.Client.CommonInterface;
using Vellelia.CWSI.Client.Design;
using Vellelia.CWSI.Client.Model;
using Vellelia.CWSI.Client.Services;
using Vellelia.Common.Localization;

namespace Vellelia.CWSI.Client.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // The provider is set first so that ServiceLocator.Current, which the properties and
            // Cleanup use, resolves from SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // The factory returns null, so every component that resolves ILocalizationManager
            // receives null.
            SimpleIoc.Default.Register<ILocalizationManager>(() => null);

            //Registrations in design mode
            if (ViewModelBase.IsInDesignModeStatic)
            {
                SimpleIoc.Default.Register<IVelleliaClientSection, DesignVelleliaClientSection>();
                SimpleIoc.Default.Register<IClientSettings, DesignClientSettings>();
                SimpleIoc.Default.Register<ICommonInterfaceHandler, DesignCommonInterfaceHandler>();
                SimpleIoc.Default.Register<IConnectionHandler, DesignConnectionHandler>();
                SimpleIoc.Default.Register<ISerialDeviceSettings, DesignSerialDeviceSettings>();
                SimpleIoc.Default.Register<IWindowService, DesignWindowService>();
                SimpleIoc.Default.Register<ISerialPortService, DesignSerialPortService>();
                SimpleIoc.Default.Register<IProductInformation, DesignProductInformation>();
            }

            //Registrations that need to be done always
            else
            {
                // This is the only guarded registration: an ICommonInterfaceHandler registered in
                // SimpleIoc.Default before this constructor runs is kept instead of being replaced
                // by the factory instance.
                if (!SimpleIoc.Default.IsRegistered<ICommonInterfaceHandler>())
                {
                    SimpleIoc.Default.Register<ICommonInterfaceHandler>(() => Vellelia.CWSI.Client.CommonInterface.CommonInterfaceFactory.HandlerInstance);
                }

                SimpleIoc.Default.Register<IVelleliaClientSection, VelleliaClientSection>();
                SimpleIoc.Default.Register<IClientSettings, ClientSettings>();
                SimpleIoc.Default.Register<IConnectionHandler, ConnectionHandler>();
                SimpleIoc.Default.Register<ISerialDeviceSettings, SerialDeviceSettings>();
                SimpleIoc.Default.Register<IWindowService, WindowService>();
                // IAppSettings and IFcIntfDeviceSettings are registered only in this runtime
                // branch; the designer branch has no registration for either.
                SimpleIoc.Default.Register<IAppSettings, AppSettings>();
                SimpleIoc.Default.Register<IFcIntfDeviceSettings, FcIntfDeviceSettings>();
                SimpleIoc.Default.Register<ISerialPortService, SerialPortService>();
                SimpleIoc.Default.Register<IProductInformation, ProductInformation>();
            }

            // The view models are registered in both modes. Their constructor dependencies resolve
            // to the Design* or runtime classes, depending on which branch ran above.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<AboutViewModel>();
            SimpleIoc.Default.Register<OptionsViewModel>();
            SimpleIoc.Default.Register<AdvancedViewModel>();
            SimpleIoc.Default.Register<GeneralViewModel>();
            SimpleIoc.Default.Register<SerialCommunicationViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                // SimpleIoc creates the view model on first request and returns the same cached
                // instance afterwards, so every binding to Main shares one object. The other
                // properties behave the same way.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        /// <summary>
        /// Gets the About property.
        /// </summary>
        public AboutViewModel About
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }

        /// <summary>
        /// Gets the Options property.
        /// </summary>
        public OptionsViewModel Options
        {
            get
            {
                return ServiceLocator.Current.GetInstance<OptionsViewModel>();
            }
        }

        /// <summary>
        /// Gets the Advanced property.
        /// </summary>
        public AdvancedViewModel Advanced
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AdvancedViewModel>();
            }
        }

        /// <summary>
        /// Gets the General property.
        /// </summary>
        public GeneralViewModel General
        {
            get
            {
                return ServiceLocator.Current.GetInstance<GeneralViewModel>();
            }
        }

        /// <summary>
        /// Gets the SerialCommunication property.
        /// </summary>
        public SerialCommunicationViewModel SerialCommunication
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SerialCommunicationViewModel>();
            }
        }

        public static void Cleanup()
        {
            // Resolving creates the service if nothing has requested it yet. The disposed instance
            // stays cached in the container, so a later resolution returns that same disposed
            // object.
            var serialPortService = ServiceLocator.Current.GetInstance<ISerialPortService>();
            serialPortService.Dispose();
        }
    }
}
