/*
 * Maps each requested type to one registration holding a creator, a cached instance, a decorator
 * and a lifecycle, and hands out instances on request. The static constructor registers the
 * built-in services the first time any member is used. A later Register call for the same type
 * replaces the creator and drops any cached instance. A Singleton registration creates its object
 * once and caches it, while a Standard one calls its creator on every request. Decorators wrap
 * each object as it is created or registered. RequestService returns null for unknown types, and
 * RequireService throws instead.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.ReferenceData;

namespace Smartphone.Core.Framework
{
    public static class ServiceRegistry
    {
        /// <summary>
        /// Standard calls the creator on every request; Singleton caches the first object created.
        /// </summary>
        private enum Lifecyle
        {
            Standard,
            Singleton
        };

        /// <summary>
        /// Holds everything known for one type. All members lock on one static object shared by
        /// every registration, so requests for different types also wait on each other. The lock is
        /// re-entrant on a thread, so a creator may request other services.
        /// </summary>
        private class Registration
            : IDisposable
        {
            /// <summary>
            /// Decorator-only registration: with no creator and no instance, requests return null
            /// until one is registered.
            /// </summary>
            public Registration(Type type, Func<object, object> decorator)
            {
                RegisteredType = type;
                _decorator = decorator;
            }

            public Registration(Type type, Func<object> creator, Lifecyle lifecycle = Lifecyle.Standard)
            {
                RegisteredType = type;
                _creator = creator;
                Lifecycle = lifecycle;
            }

            /// <summary>
            /// The instance is cached as a singleton; a new registration has no decorator yet, so
            /// nothing wraps it here.
            /// </summary>
            public Registration(Type type, object instance)
            {
                RegisteredType = type;
                _instance = instance;
                Lifecycle = Lifecyle.Singleton;
            }

            /// <summary>
            /// Replaces the decorator and wraps any cached instance at once. A second call wraps
            /// that instance again, on top of the first wrapper.
            /// </summary>
            public void RegisterDecorator(Func<object, object> decorator)
            {
                lock (_lockObject)
                {
                    _decorator = decorator;
                    if (_instance != null)
                    {
                        _instance = _decorator(_instance);
                    }
                }
            }

            /// <summary>
            /// Dropping the cached instance makes the next request use the new creator, even if a
            /// singleton was already created.
            /// </summary>
            public void RegisterCreator(Func<object> creator, Lifecyle lifecycle = Lifecyle.Standard)
            {
                lock (_lockObject)
                {
                    _creator = creator;
                    _instance = null;
                    Lifecycle = lifecycle;
                }
            }

            /// <summary>
            /// The creator is kept, so after ClearInstance the next request creates again through
            /// it.
            /// </summary>
            public void RegisterInstance(object instance)
            {
                lock (_lockObject)
                {
                    _instance = instance;
                    Lifecycle = Lifecyle.Singleton;
                    if (_decorator != null)
                    {
                        _instance = _decorator(_instance);
                    }
                }
            }

            /// <summary>
            /// A registered creator counts as occupied even before it has produced an instance.
            /// </summary>
            public void RegisterInstanceIfEmpty(object instance)
            {
                lock (_lockObject)
                {
                    if (_instance == null && _creator == null)
                    {
                        RegisterInstance(instance);
                    }
                }
            }

            /// <summary>
            /// Returns true only when no creator is left, meaning the registration can produce
            /// nothing more. The cleared instance is not disposed.
            /// </summary>
            public bool ClearInstance()
            {
                lock (_lockObject)
                {
                    _instance = null;
                    return _creator == null;
                }
            }

            public Type RegisteredType { get; private set; }

            public Lifecyle Lifecycle { get; private set; }

            /// <summary>
            /// A cached instance wins over the lifecycle. If a Singleton creator returns null,
            /// nothing is cached and the next request tries again.
            /// </summary>
            public object GetInstance()
            {
                lock (_lockObject)
                {
                    if (_instance != null)
                        return _instance;

                    if (Lifecycle == Lifecyle.Singleton)
                    {
                        _instance = Create();
                        return _instance;
                    }
                    else
                    {
                        return Create();
                    }
                }
            }

            /// <summary>
            /// Without a creator this yields null; a decorator wraps only a non-null result.
            /// </summary>
            private object Create()
            {
                var instance = _creator?.Invoke();

                if (instance != null && _decorator != null)
                {
                    instance = _decorator(instance);
                }

                return instance;
            }

            /// <summary>
            /// Only the cached instance is disposed; objects created under the Standard lifecycle
            /// are not tracked.
            /// </summary>
            public void Dispose()
            {
                (_instance as IDisposable)?.Dispose();
            }

            private object _instance;
            private Func<object> _creator;
            private Func<object, object> _decorator;

            private static readonly object _lockObject = new object();
        }

        /// <summary>
        /// Registrations can be added and looked up from several threads; the state inside each
        /// registration is guarded by the static lock.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Registration> TypeRegistrations;

        static ServiceRegistry()
        {
            TypeRegistrations = new ConcurrentDictionary<Type, Registration>();

            RegisterSingleton<ILastModifiedTracker>(() => { return new LastModifiedTracker(); });
            RegisterSingleton<IProvisioningManager>(() => { return new ProvisioningManager(); });
            RegisterSingleton<IConfigurationManager>(() => { return new ConfigurationManager(); });
            RegisterSingleton<IDiagnosticsManager>(() => { return new DiagnosticsManager(); });
            RegisterSingleton<TokenManager>(() => { return new TokenManager(); });
            RegisterSingleton<PeripheralManager>(() => { return new PeripheralManager(); });
            RegisterSingleton<IRestClientFactory>(() => { return new RestClientFactory(); });
            RegisterSingleton<SimpleCache>(() => { return new SimpleCache(); });
            RegisterSingleton<GlobalBucket>(() => { return new GlobalBucket(); });
            RegisterSingleton<ProfilerManager>(() => { return new ProfilerManager(); });
            RegisterSingleton<LockableHandlerManager>(() => { return new LockableHandlerManager(); });
            RegisterSingleton<IDatabaseQueueManager>(() => { return new DatabaseQueueManager(); });
            RegisterSingleton<ICheckDigitFactory>(() => { return new CheckDigitFactory(); });
            RegisterSingleton<IFilesystemConfigurationProvider>(() => { return new FilesystemConfigurationProvider(); });
            RegisterSingleton<RegexCache>(() => { return new RegexCache(); });
            RegisterSingleton<SandboxManager>(() => { return new SandboxManager(); });

            Register<IGeofenceDatabaseWatcher>(() => { return new GeofenceDatabaseWatcher(); });
            Register<IProcessDownloader>(() => { return new ProcessDownloader(); } );

            // Registers only a decorator, so an INotificationService instance registered later is
            // wrapped when it arrives.
            RegisterDecorator<INotificationService>(ns => new NotificationServiceDecorator(ns));
        }

        /// <summary>
        /// The decorator is stored as object-to-object, so an object that is not a T fails the cast
        /// when it is wrapped.
        /// </summary>
        public static void RegisterDecorator<T>(Func<T, T> decorator)
        {
            TypeRegistrations.AddOrUpdate(typeof(T),                       // key
                key => new Registration(key, ob => decorator((T)ob)),      // new registration with transform from object to T
                (key, existing) =>                                         //existing registration found with key
                {
                    existing.RegisterDecorator(ob => decorator((T)ob));     // add a decorator to exising registration
                    return existing;                                        // return the existing registration
                }
            );

        }

        /// <summary>
        /// An existing registration keeps its decorator, which wraps the first instance this
        /// creator makes.
        /// </summary>
        public static void RegisterSingleton<T>(Func<T> creator)
        {
            TypeRegistrations.AddOrUpdate(typeof(T),   // key
                key => new Registration(key, () => creator(), Lifecyle.Singleton), // register new registration
                (key, existing) =>        //existing registration found with key
                {
                    existing.RegisterCreator(() => creator(), Lifecyle.Singleton);  
                    return existing;                            // return the existing registration
                }
                );
        }

        public static void Register<T>(Func<T> creator) 
        {
            TypeRegistrations.AddOrUpdate(typeof(T),   // key
                key => new Registration(key, () => creator(), Lifecyle.Standard), // register new registration
                (key, existing) =>        //existing registration found with key
                {
                    existing.RegisterCreator(() => creator(), Lifecyle.Standard);
                    return existing;                            // return the existing registration
                }
                );
        }

        /// <summary>
        /// The object is not type-checked, and a mismatch surfaces as an InvalidCastException in
        /// RequestService. On an existing registration, its decorator wraps o.
        /// </summary>
        public static void RegisterService(Type t, object o)
        {
            TypeRegistrations.AddOrUpdate(t,
                key => new Registration(key, o),    // new registration
                (key, existing) =>
                {
                    existing.RegisterInstance(o);   // set the instance on the existing registration
                    return existing;
                }
            );
        }

        /// <summary>
        /// Registers an instance for a type; unless <paramref name="replaceExisting"/> is set, a service already
        /// registered for the type is kept.
        /// </summary>
        public static void RegisterService(Type t, object o, bool replaceExisting)
        {
            // A true flag behaves exactly like the two-argument overload.
            if (replaceExisting)
            {
                RegisterService(t, o);
                return;
            }

            TypeRegistrations.AddOrUpdate(t,
                key => new Registration(key, o),    // new registration
                (key, existing) =>
                {
                    existing.RegisterInstanceIfEmpty(o);   // keep the service already registered
                    return existing;
                }
            );
        }

        public static void RegisterService<T>(T instance)
        {
            RegisterService(typeof(T), instance);
        }

        public static T RequestInstance<T>()
            where T : class
        {
            return RequestService<T>();
        }

        /// <summary>
        /// Turns a null result, from an unknown type or an empty registration, into an
        /// InvalidDataException naming the type.
        /// </summary>
        public static T RequireService<T>()
            where T : class
        {
            var instance = RequestService<T>();
            if (instance == null)
            {
                throw new InvalidDataException("No service of type " + typeof(T).Name + " has been registered");
            }
            return instance;
        }

        /// <summary>
        /// Clears the cached instance without disposing it. The registration is removed only when
        /// it has no creator, so a creator-backed service is recreated on the next request.
        /// </summary>
        public static void RemoveService<T>()
            where T : class
        {
            Registration reg;
            if (TypeRegistrations.TryGetValue(typeof(T), out reg))
            {
                if (reg.ClearInstance())
                {
                    TypeRegistrations.TryRemove(typeof(T), out reg);
                }
            }
        }

        /// <summary>
        /// A missing registration and one that produces null both give null; the cast throws if the
        /// stored object is not a T.
        /// </summary>
        public static T RequestService<T>()
            where T : class
        {
            Registration reg;
            if (TypeRegistrations.TryGetValue(typeof(T), out reg))
            {
                return (T)reg.GetInstance();
            }
            return default(T);
        }

        /// <summary>
        /// The static constructor does not run again, so after this the built-in services are gone
        /// and requests for them return null.
        /// </summary>
        public static void Dispose()
        {
            foreach(var pair in TypeRegistrations.ToList())
            {
                pair.Value.Dispose();
            }

            TypeRegistrations.Clear();
        }
    }
}
