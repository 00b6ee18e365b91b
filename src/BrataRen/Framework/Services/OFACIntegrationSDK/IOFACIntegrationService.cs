/*
 * OFAC integration service contract; it declares no members beyond IService.
 */
namespace BrataRen.Framework.Services.OFACIntegrationSDK
{
    public interface IOFACIntegrationService : IService
    {
    }
}
