/*
 * Holds the starter pack panel's buttons and price text. Each bind method adds a click-sound
 * listener before the caller's callback, so the sound plays first on every click.
 */
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BrataRen.CityMerge.Audio;

namespace Game.Scripts.Controllers.UI.Panels
{
    public class StarterPackPanelView : UIView
    {
        public Button CancelButton;
        public Button buyButton;
        public Text priceText;

        public void Init()
        {
        }

        public void BindOnCancelButton(UnityAction callback)
        {
            this.CancelButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            this.CancelButton.onClick.AddListener(callback);
        }

        public void BindOnBuyButton(UnityAction callback)
        {
            this.buyButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            this.buyButton.onClick.AddListener(callback);
        }
    }
}
