/*
 * Prestige panel view with a close button and a confirm button; both Bind methods attach the
 * controller's callbacks directly, with no click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.UI;

namespace Game.Scripts.Controllers.UI.Panels
{
    public class PrestigePanelView : UIView
    {
        public Button CloseButton;
        public Button DoItButton;

        public void BindOnCloseButton(UnityEngine.Events.UnityAction callback)
        {
            CloseButton.onClick.AddListener(callback);
        }
        
        public void BindOnDoItButton(UnityEngine.Events.UnityAction callback)
        {
            DoItButton.onClick.AddListener(callback);
        }
    }
}
