// Stand-ins for the instruments SDK, the OFAC integration SDK and Firebase: they do nothing here.
namespace BrataRen.Framework.Services.InstrumentsSDK
{
    public class InstrumentsSDKService : IInstrumentsSDKService
    {
    }
}

namespace BrataRen.Framework.Services.OFACIntegrationSDK
{
    public class OFACIntegrationService : IOFACIntegrationService
    {
    }
}

namespace BrataRen.Framework.Services.Firebase
{
    public class FirebaseService : IFirebaseService
    {
    }
}
