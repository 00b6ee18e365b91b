/*
 * Service that keeps the provider given to RegisterProvider as its persistency service; any other
 * provider type fails the cast.
 */
using BrataRen.Framework.Services;

namespace BrataRen.Framework.Core
{
    public class StackableService : IService, IProvider
    {
        private IPersistencyService persistency;

        public void RegisterProvider(IService provider)
        {
            this.persistency = (IPersistencyService)provider;
        }
    }
}
