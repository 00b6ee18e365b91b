// Stand-in for the Android app store billing.
namespace BrataRen.Framework.Services.Store
{
    public class AndroidStoreAdapter : StoreProvider
    {
    }
}
