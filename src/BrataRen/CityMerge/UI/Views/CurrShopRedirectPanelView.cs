/*
 * View for the shop redirect panel. Each bind method adds a click sound listener and then the
 * given callback to its button, so binding twice adds both listeners again.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class CurrShopRedirectPanelView : UIView
    {
        public Button closeButton;
        public Button shopButton;

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            closeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            closeButton.onClick.AddListener(callback);
        }

        public void BindOnShopButton(UnityEngine.Events.UnityAction callback)
        {
            shopButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            shopButton.onClick.AddListener(callback);
        }
    }
}
