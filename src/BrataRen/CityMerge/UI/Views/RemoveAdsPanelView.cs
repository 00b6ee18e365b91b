/*
 * View for the remove-ads popup. Both Bind methods attach a click-sound listener ahead of the
 * supplied callback, and priceText is filled by the controller once a store fetch succeeds.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class RemoveAdsPanelView : UIView
    {
        public Button closeButton;
        /// <summary>
        /// Binding to it starts the controller's purchase flow.
        /// </summary>
        public Button buyRemoveAdsButton;
    
        public Text priceText;

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            closeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            closeButton.onClick.AddListener(callback);
        }

        public void BindOnBuyRemoveAdsButton(UnityEngine.Events.UnityAction callback)
        {
            buyRemoveAdsButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            buyRemoveAdsButton.onClick.AddListener(callback);
        }
    }
}
