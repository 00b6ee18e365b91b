using BrataRen.Framework.Services;

namespace BrataRen.CityMerge.Data
{
    public class DataProvider : IService, IProvider
    {
        private IPersistencyService persistency;

        public void RegisterProvider(IService provider)
        {
            this.persistency = (IPersistencyService)provider;
        }
    }
}
