/*
 * Global registry that maps a type to one service instance; a lookup must use the exact type the
 * service was registered under.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services
{
    public interface IService
    {
    }

    public interface IProvider
    {
        void RegisterProvider(IService provider);
    }

    public class ServiceLocator
    {
        private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

        public static ServiceLocator Instance { get; } = new ServiceLocator();

        public void LoadServices(Dictionary<Type, IService> servicesToLoad)
        {
            foreach (var service in servicesToLoad)
            {
                // Later loads overwrite earlier entries for the same type.
                this.services[service.Key] = service.Value;
            }
        }

        public T GetService<T>()
        {
            this.services.TryGetValue(typeof(T), out var service);
            // An unregistered type gives null here.
            return (T)service;
        }
    }
}
