/*
 * Puts each platform service held by an IApplicationObjects into the shared MvvmLight SimpleIoc
 * container, so code that asks the container for one of these interfaces gets the object the
 * platform built.
 */
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Registers the platform services the head built (its IApplicationObjects), each as the one
    /// instance of its interface.
    /// </summary>
    public class RegisterOSInterfaces : IRegisterOSInterfaces
    {
        private readonly IApplicationObjects m_ApplicationObjects;

        public RegisterOSInterfaces(IApplicationObjects applicationObjects)
        {
            m_ApplicationObjects = applicationObjects;
        }

        public void Register()
        {
            // Each lambda registers under the declared type of the value it returns, so every
            // property must have a distinct type. The lambdas read their property, or call
            // GetGeoLocator, only when the container first builds that instance, not while
            // Register runs.
            SimpleIoc.Default.Register(() => m_ApplicationObjects);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.OperatingSystemSettings);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Notificationaudio);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.SettingsNavigator);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Vibrate);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.GetGeoLocator());
            SimpleIoc.Default.Register(() => m_ApplicationObjects.RadioRegistrar);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.ImageResizer);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.TelemetryManager);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.KeyboardManager);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.SystemIO);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Dialogs);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.SecureSettings);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Cryptography);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.CookieHelper);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.DisplayManager);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Localize);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.Bluetooth);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.BluetoothSocket);
            SimpleIoc.Default.Register(() => m_ApplicationObjects.OpticalService);
        }
    }
}
