/*
 * Data policy service contract; GGApp registers GDPRClientService under it.
 */
namespace BrataRen.Framework.Services.DataPolicy
{
    public interface IGDPRClientService : IService
    {
        void ShowPrivacyPolicySettings();
    }
}
