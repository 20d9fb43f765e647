using CommonServiceLocator;
using System;

namespace Galrivan.Mobile.Common.IOC
{
    /// <summary>
    /// Provides implement for concrete IOC container. 
    /// Modelled on the SimpleIoc class of MVVM Light.
    /// </summary>
    public interface ISimpleIoc : IServiceLocator, IServiceProvider
    {
        /// <summary>
        /// Returns true if an instance of this type already as an instance created, otherwise
        /// returns false
        /// </summary>
        /// <typeparam name="TClass">the typex of the registered object</typeparam>
        /// <returns>true if an instance of this type already as an instance created, otherwise
        /// returns false</returns>
        bool ContainsCreated<TClass>();

        /// <summary>
        /// Returns true if an instance of this type already as an instance created, otherwise
        /// returns false
        /// </summary>
        /// <typeparam name="TClass">the typex of the registered object</typeparam>
        /// <param name="key">the key of the registered object</param>
        /// <returns>true if an instance of this type already as an instance created, otherwise
        /// returns false</returns>
        bool ContainsCreated<TClass>(string key);

        /// <summary>
        /// Returns true if this type has been registered with this container, otherwise returns false.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <returns>true if this type has been registered with this container, otherwise returns false.</returns>
        bool IsRegistered<T>();

        /// <summary>
        /// Returns true if this type and key has been registered with this container, otherwise returns false.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        /// <param name="key">The key to check.</param>
        /// <returns>true if this type and key has been registered with this container, otherwise returns false.</returns>
        bool IsRegistered<T>(string key);

        /// <summary>
        /// Registers a type without specifying a key. Calling this method 
        /// is equivalent to calling Register{T}(() => new T()), or
        /// Register{T}(new Func{T}(() => new T())).
        /// </summary>
        /// <typeparam name="TInterface">The type to be used as the parameter for Func <TInterface>.</typeparam>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        void Register<TInterface, TClass>() where TInterface : class where TClass : class;

        /// <summary>
        /// Registers a type without specifying a key. TClass must be a class, 
        /// otherwise an exception is thrown. Registering a type (no matter if a key
        /// is used or not), without providing a factory method will cause the container
        /// to use reflection to create the instance of the class when it is requested.
        /// This is considerably slower than registering a type using 
        /// a factory method via the Register{T}(Func{T} factory) and Register{T}(string key, Func{T} factory)
        /// methods which calls the factory method to create the resulting object.
        /// </summary>
        /// <typeparam name="TInterface">The type to be used as the parameter for Func <TInterface>.</typeparam>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="createInstanceImmediately">Specifies whether or not the instance must be immediately created.
        /// If this parameter is false, then the instance will only be created when GetInstance is called.</param>
        void Register<TInterface, TClass>(bool createInstanceImmediately) where TInterface : class where TClass : class;

        /// <summary>
        /// Registers a type without specifying a key. Calling this method 
        /// is equivalent to calling Register{T}(() => new T()), or
        /// Register{T}(new Func{T}(() => new T())).
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        void Register<TClass>() where TClass : class;

        /// <summary>
        /// Registers a type without specifying a key. TClass must be a class, 
        /// otherwise an exception is thrown. Registering a type (no matter if a key
        /// is used or not), without providing a factory method will cause the container
        /// to use reflection to create the instance of the class when it is requested.
        /// This is considerably slower than registering a type using 
        /// a factory method via the Register{T}(Func{T} factory) and Register{T}(string key, Func{T} factory)
        /// methods which calls the factory method to create the resulting object.
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="createInstanceImmediately">Specifies whether or not the instance must be immediately created.
        /// If this parameter is false, then the instance will only be created when GetInstance is called.</param>
        void Register<TClass>(bool createInstanceImmediately) where TClass : class;

        /// <summary>
        /// Registers a type and a factory method without specifying a key. 
        /// TClass must be a class, and factory must be a Func.
        /// Calling this method 
        /// is equivalent to calling Register{T}(null, factory).
        /// The value of the factory parameter cannot be null.
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="factory">The factory method used to create the instance when needed.</param>
        void Register<TClass>(Func<TClass> factory) where TClass : class;

        /// <summary>
        /// Registers a type and a factory method without specifying a key. 
        /// TClass must be a class, and factory must be a Func.
        /// Calling this method will immediately create an instance of the type
        /// using the parameter-less constructor,
        /// is equivalent to calling Register{T}(null, factory).
        /// The value of the factory parameter cannot be null.
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="factory">The factory method used to create the instance when needed.</param>
        /// <param name="createInstanceImmediately">Specifies whether or not the instance must be immediately created.
        /// If this parameter is false, then the instance will only be created when GetInstance is called.</param>
        void Register<TClass>(Func<TClass> factory, bool createInstanceImmediately) where TClass : class;

        /// <summary>
        /// Registers a type and a factory method with a key. 
        /// TClass must be a class, and factory must be a Func. The
        /// key allows the registration of different instances of a same type.
        /// The value of the factory parameter cannot be null.
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="factory">The factory method used to create the instance when needed.</param>
        /// <param name="key">The key to use for this instance.</param>
        void Register<TClass>(Func<TClass> factory, string key) where TClass : class;

        /// <summary>
        /// Registers a type and a factory method with a key. 
        /// TClass must be a class, and factory must be a Func. The
        /// key allows the registration of different instances of a same type.
        /// </summary>
        /// <typeparam name="TClass">The type to register. This type must be a class.</typeparam>
        /// <param name="factory">The factory method used to create the instance when needed.</param>
        /// <param name="key">The key to use for this instance.</param>
        /// <param name="createInstanceImmediately">Specifies whether or not the instance must be immediately created.
        /// If this parameter is false, then the instance will only be created when GetInstance is called. The value of the 
        /// factory parameter cannot be null.</param>
        void Register<TClass>(Func<TClass> factory, string key, bool createInstanceImmediately) where TClass : class;

        /// <summary>
        /// Completely clears the container. Calling this method
        /// effectively resets the ServiceLocator class to a blank
        /// state. Once this method is called, one must revit call the 
        /// Register{T} methods in order to regitered classes or instances.
        /// </summary>
        void Reset();

        /// <summary>
        /// Removes a particular instance from the cache. If you have regisetered this
        /// instance of the type T with a key, you also need to provide the same key
        /// in order to unregister the correct instance.
        /// </summary>
        /// <typeparam name="TClass">The class type to unregister.</typeparam>
        void Unregister<TClass>() where TClass : class;

        /// <summary>
        /// Removes a particular instance from the cache. If you have regisetered this
        /// instance of the type T with a key, you also need to provide the same key
        /// in order to unregister the correct instance.
        /// </summary>
        /// <typeparam name="TClass">The class type to unregister.</typeparam>
        /// <param name="instance">The instance to unregister.</param>
        void Unregister<TClass>(TClass instance) where TClass : class;

        /// <summary>
        /// Removes a particular instance from the cache. If you have regisetered this
        /// instance of the type T with a key, you also need to provide the same key
        /// in order to unregister the correct instance.
        /// </summary>
        /// <typeparam name="TClass">The class type to unregister.</typeparam>
        /// <param name="key">The key to unregister.</param>
        void Unregister<TClass>(string key) where TClass : class;
    }
}
