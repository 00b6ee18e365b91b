// Stand-in for the GDPR privacy dialog: showing it stands for the player asking there to delete their data,
// which runs the delete callback GGApp hands in.
using System;
using BrataRen.Framework.Context;
using UnityEngine;

namespace BrataRen.Framework.Services.DataPolicy
{
    public class GDPRClientService : IGDPRClientService
    {
        private readonly Action onDeleteData;

        public GDPRClientService(Action onDeleteData)
        {
            this.onDeleteData = onDeleteData;
            Debug.Log("Privacy dialog with rollback time scale " + ContextBuilder.GetData<float>("GDPRClientService", "RollbackTimeScaleValue"));
        }

        public void ShowPrivacyPolicySettings()
        {
            Debug.Log("Privacy dialog: the player asks to delete their data");
            this.onDeleteData();
        }
    }
}
