/*
 * The info popup's view; InfoPanelController wires its closeButton to CloseView.
 */
using BrataRen.Framework.UI;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI.Views
{
    public class InfoPanelView : UIView
    {
        public Button closeButton;
    }
}
