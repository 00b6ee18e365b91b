/*
 * Instruments SDK service contract with no members beyond IService.
 */
namespace BrataRen.Framework.Services.InstrumentsSDK
{
    public interface IInstrumentsSDKService : IService
    {
    }
}
