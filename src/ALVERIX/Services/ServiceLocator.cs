/*
 * Holds one service object per type key in a dictionary, so a service is registered once under a
 * type and later fetched, checked or removed by that same type. The generic and Type-taking
 * overloads share the same map. For example, Register<IFoo>(impl) stores the service under
 * typeof(IFoo), so Get<IFoo>() finds it but Get(impl.GetType()) does not. Dispose calls Dispose on
 * every stored value that implements IDisposable and then empties the map.
 */
using System;
using System.Collections.Generic;


namespace ALVERIX.Services
{
    public class ServiceLocator
    {
        /// <summary>
        /// Keyed by the registration type, not by the runtime type of the service object; each key
        /// holds exactly one instance.
        /// </summary>
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();


        /// <summary>
        /// The key is the static type argument T, so a second Register for the same T throws
        /// instead of replacing the first service.
        /// </summary>
        public void Register<T>(T service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            Type serviceType = typeof(T);

            if (_services.ContainsKey(serviceType))
            {
                throw new ArgumentException("Service of type " + serviceType.FullName + " is already registered.");
            }

            _services.Add(serviceType, service);
        }

        public void Register(Type type, object service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Allows a subclass or interface implementation to be stored under its base type; for
            // example, a List<int> passes under typeof(IEnumerable).
            if (!type.IsAssignableFrom(service.GetType()))
            {
                throw new ArgumentException("The service provided is not assignable to type " + type.FullName + ".");
            }

            if (_services.ContainsKey(type))
            {
                throw new ArgumentException("Service of type " + type.FullName + " is already registered.");
            }

            _services.Add(type, service);
        }

        /// <summary>
        /// Returns false when nothing was registered for T, instead of throwing.
        /// </summary>
        public bool Unregister<T>()
        {
            Type serviceType = typeof(T);


            return _services.Remove(serviceType);
        }

        public bool Unregister(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return _services.Remove(type);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered type; check IsRegistered&lt;T&gt; first
        /// when the service may be absent.
        /// </summary>
        public T Get<T>()
        {
            Type serviceType = typeof(T);
            if (!_services.ContainsKey(serviceType))
            {
                throw new KeyNotFoundException("No service of type " + serviceType.FullName + " is registered.");
            }

            // Entries added through Register<T> were stored as T, so this cast succeeds for them.
            return (T)_services[serviceType];
        }

        public object Get(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (!_services.ContainsKey(type))
            {
                throw new KeyNotFoundException("No service of type " + type.FullName + " is registered.");
            }

            return _services[type];
        }

        public bool IsRegistered<T>()
        {
            Type serviceType = typeof(T);

            return _services.ContainsKey(serviceType);
        }

        public bool IsRegistered(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return _services.ContainsKey(type);
        }

        public void Dispose()
        {
            foreach (var service in _services.Values)
            {
                if (service is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            // After this call the locator is empty and accepts new registrations, including for
            // types it held before.
            _services.Clear();
        }
    }
}
