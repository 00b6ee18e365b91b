/*
 * View for the diamond panel; BindOnCloseButton adds a click sound listener and the given callback
 * to the close button.
 */
using BrataRen.CityMerge.Audio;
using BrataRen.Framework.UI;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class DiamondPanelView : UIView
    {
        public Button closeButton;

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            this.closeButton.onClick.AddListener(() => AudioController.Inst.PlayEffect("buttonClicked"));
            this.closeButton.onClick.AddListener(callback);
        }
    }
}
