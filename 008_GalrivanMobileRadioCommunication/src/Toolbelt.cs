/*
 * Keeps a static registry of radios keyed by interface type rather than concrete class, so callers
 * fetch a radio by the interface they need. Registration, lookup and removal all resolve their
 * argument through GetRadioKey, which narrows from IMobileRadio to the most derived radio
 * interface a type implements, so a class and the interface it resolves to find the same entry.
 * Changes to the registry raise the static RadioRegistered and RadioDeregistered events, and each
 * registry method is bracketed by Log.CallStart and Log.CallEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication
{
    public static class Toolbelt
    {
        private const string ModuleName = nameof(Toolbelt);

        /// <summary>
        /// Both events are raised with a null sender because the class is static; the argument
        /// wraps the radio added or removed.
        /// </summary>
        public static event EventHandler<EventArgs<IMobileRadio>> RadioRegistered;
        public static event EventHandler<EventArgs<IMobileRadio>> RadioDeregistered;

        /// <summary>
        /// Provides common access to the GPS Radio module.
        /// </summary>
        /// <value>The GPS radio.</value>
        public static IGPSRadio GPSRadio { get; set; }

        public static void ClearRegisteredRadios()
        {
            Log.CallStart(ModuleName, nameof(ClearRegisteredRadios), "");
            try
            {
                // Empties the registry without raising RadioDeregistered for the radios removed.
                radios.Clear();
            }
            finally { Log.CallEnd(ModuleName, nameof(ClearRegisteredRadios), ""); }
        }

        public static void RegisterRadio(IMobileRadio radio)
        {
            Log.CallStart(ModuleName, nameof(RegisterRadio), "");
            try
            {
                if (radio == null) { throw new ArgumentNullException(nameof(radio)); }

                // Two different classes resolving to the same interface collide: the second
                // registration throws ArgumentException and the first stays registered.
                Type radioInterfaceType = GetRadioKey(radio);
                if (radios.ContainsKey(radioInterfaceType))
                {
                    throw new ArgumentException(
                        string.Format("A radio of this type is already registered: {0}", radioInterfaceType));
                }
                radios.Add(radioInterfaceType, radio);
                // The event fires only after the add succeeded, so handlers can already fetch the
                // radio.
                OnRadioRegistered(radio);
            }
            finally { Log.CallEnd(ModuleName, nameof(RegisterRadio), ""); }
        }

        private static void OnRadioRegistered(IMobileRadio radio)
        {
            RadioRegistered?.Invoke(null, new EventArgs<IMobileRadio>(radio));
        }

        public static void DeregisterRadio<T>() where T : IMobileRadio
        {
            Log.CallStart(ModuleName, nameof(DeregisterRadio), "");
            try
            {
                // T may be a class or an interface; a class and the interface it resolves to
                // remove the same entry, and a missing key is ignored.
                Type radioInterfaceType = GetRadioKey(typeof(T));
                if (radios.ContainsKey(radioInterfaceType))
                {
                    // The stored instance is read before removal so the event reports the radio
                    // that was registered.
                    IMobileRadio radio = radios[radioInterfaceType];
                    radios.Remove(radioInterfaceType);
                    OnRadioDeregistered(radio);
                }
            }
            finally { Log.CallEnd(ModuleName, nameof(DeregisterRadio), ""); }
        }

        public static void DeregisterRadio(IMobileRadio radio)
        {
            Log.CallStart(ModuleName, nameof(DeregisterRadio), "");
            try
            {
                // Removes whatever is registered under this radio's key, even a different
                // instance, and the event then carries the passed radio rather than the stored
                // one.
                Type radioInterfaceType = GetRadioKey(radio);
                if (radios.ContainsKey(radioInterfaceType))
                {
                    radios.Remove(radioInterfaceType);
                    OnRadioDeregistered(radio);
                }
            }
            finally { Log.CallEnd(ModuleName, nameof(DeregisterRadio), ""); }
        }

        /// <summary>
        /// Deregisters the radio.
        /// </summary>
        /// <param name="radioType">Type of the radio.</param>
        private static void DeregisterRadio(Type radioType)
        {
            Log.CallStart(ModuleName, nameof(DeregisterRadio), "");
            try
            {
                Type radioInterfaceType = GetRadioKey(radioType);
                if (radios.ContainsKey(radioInterfaceType))
                {
                    IMobileRadio radio = radios[radioInterfaceType];
                    radios.Remove(radioInterfaceType);
                    OnRadioDeregistered(radio);
                }
            }
            finally { Log.CallEnd(ModuleName, nameof(DeregisterRadio), ""); }
        }

        private static void OnRadioDeregistered(IMobileRadio radio)
        {
            RadioDeregistered?.Invoke(null, new EventArgs<IMobileRadio>(radio));
        }

        public static bool IsRadioRegistered<TInterface>() where TInterface : IMobileRadio
        {
            Log.CallStart(ModuleName, nameof(IsRadioRegistered), "");
            try
            {
                // Returns false instead of throwing when nothing is registered under the key.
                return radios.ContainsKey(GetRadioKey(typeof(TInterface)));
            }
            finally { Log.CallEnd(ModuleName, nameof(IsRadioRegistered), ""); }
        }

        public static TInterface GetRadio<TInterface>() where TInterface : IMobileRadio
        {
            Log.CallStart(ModuleName, nameof(GetRadio), typeof(TInterface).Name);
            try
            {
                // If TInterface is a concrete class other than the registered one but resolves to
                // the same interface, the cast throws InvalidCastException.
                return (TInterface)GetRadio(GetRadioKey(typeof(TInterface)));
            }
            finally { Log.CallEnd(ModuleName, nameof(GetRadio), typeof(TInterface).Name); }
        }

        /// <summary>
        /// Holds at most one radio per key produced by GetRadioKey.
        /// </summary>
        private static Dictionary<Type, IMobileRadio> radios = new Dictionary<Type, IMobileRadio>();

        public static IMobileRadio GetRadio(Type type)
        {
            Log.CallStart(ModuleName, nameof(GetRadio), "");
            try
            {
                if (type == null) { throw new ArgumentNullException(nameof(type)); }
                // An unregistered key throws KeyNotFoundException naming the requested type.
                Type key = GetRadioKey(type);
                if (!radios.ContainsKey(key))
                {
                    throw new KeyNotFoundException("No radio of this type is registered: " + type.Name);
                }
                return radios[key];
            }
            finally { Log.CallEnd(ModuleName, nameof(GetRadio), ""); }
        }

        /// <summary>
        /// Gets the radio registration key type for the specified radio, which is the type of 
        /// interface assignable from IMobileRadio that the interface is derived from.
        /// </summary>
        /// <param name="radio">The radio.</param>
        private static Type GetRadioKey(IMobileRadio radio)
        {
            // The null check comes before logging because the log call reads radio.GetType().
            if (radio == null) { throw new ArgumentNullException(nameof(radio)); }
            Log.CallStart(ModuleName, nameof(GetRadioKey), radio.GetType().Name);
            try
            {
                return GetRadioKey(radio.GetType());
            }
            finally { Log.CallEnd(ModuleName, nameof(GetRadioKey), radio.GetType().Name); }
        }

        /// <summary>
        /// Gets the radio registration key type for the specified type, which is the type of
        /// interface assignable from IMobileRadio that the interface is implemented from.
        /// </summary>
        /// <param name="type">The type to search for a proper interface key.</param>
        private static Type GetRadioKey(Type type)
        {
            Log.CallStart(ModuleName, nameof(GetRadioKey), type.Name);
            try
            {
                if (type == null) { throw new ArgumentNullException(nameof(type)); }
                // Types that are not radios, such as typeof(string), are rejected with
                // ArgumentException.
                if (!typeof(IMobileRadio).GetTypeInfo().IsAssignableFrom(type.GetTypeInfo()))
                {
                    throw new ArgumentException(type.Name + " does not implement IMobileRadio.");
                }
                // A class implementing no derived radio interface also ends with IMobileRadio
                // after the loop.
                if (type == typeof(IMobileRadio)) { return type; }
                Type radioInterfaceType = typeof(IMobileRadio);
                TypeInfo typeInfo = type.GetTypeInfo();
                List<Type> interfaces = typeInfo.ImplementedInterfaces.ToList();
                // An interface's ImplementedInterfaces excludes the interface itself, so it is
                // added; otherwise typeof(IBleRadio) would resolve to IMobileRadio and miss a
                // radio registered as IBleRadio.
                if (typeInfo.IsInterface) { interfaces.Add(type); }
                // Each match can only narrow the key to an interface derived from the current one.
                // Example: for a class implementing IBleRadio, which extends IMobileRadio, the key
                // ends as IBleRadio in either order, since a later IMobileRadio never widens it
                // back; among unrelated sibling interfaces, the first one met stays.
                foreach (Type implementedInterface in interfaces)
                {
                    if (radioInterfaceType.GetTypeInfo().IsAssignableFrom(implementedInterface.GetTypeInfo()))
                    {
                        radioInterfaceType = implementedInterface;
                    }
                }
                return radioInterfaceType;
            }
            finally { Log.CallEnd(ModuleName, nameof(GetRadioKey), type.Name); }
        }
    }

}
