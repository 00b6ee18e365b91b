namespace BrataRen.Framework.Services.Store
{
    /// <summary>
    /// Base of the app store adapters.
    /// </summary>
    public abstract class StoreProvider : IService, IProvider
    {
        protected IService dataProvider;

        public void RegisterProvider(IService provider)
        {
            this.dataProvider = provider;
        }
    }
}
