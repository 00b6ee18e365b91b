/*
 * View for the doubled panel; BindOnCloseButton adds a click sound listener and the given callback
 * to the close button.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class DoubledPanelView : UIView
    {
        public Button closeButton;

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            closeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            closeButton.onClick.AddListener(callback);
        }
    }
}
