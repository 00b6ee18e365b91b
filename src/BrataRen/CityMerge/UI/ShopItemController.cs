/*
 * A shop list row that turns clicks on its buy and reward buttons into events carrying the row
 * itself. One listener can therefore serve every row and read the row's ContextPath, which
 * ListComponentBinding sets when it creates the row.
 */
using System;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.DataBinding.UnityComponents;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI
{
    public delegate void ShopCloseDelegate();

    /// <summary>
    /// One item of a shop list, bound to its entry at ContextPath.
    /// </summary>
    public class ShopItemController : MonoBehaviour, IListItem
    {
        public Button buyButton;
        public Button rewardButton;
        public Image buildingImage;
        public GameObject NewImage;

        public string ContextPath { get; set; }

        public event Action<ShopItemController> OnClickedBuyEvent;
        public event Action<ShopItemController> OnClickedRewardEvent;

        private void Awake()
        {
            this.buyButton.onClick.AddListener(() => this.OnClickedBuyEvent?.Invoke(this));
            this.rewardButton.onClick.AddListener(() => this.OnClickedRewardEvent?.Invoke(this));
        }

        public void UpdateBuildingImage(int level, WorldType worldType)
        {
            // The sprite comes from BuildingImageFactory for the given level and land.
            this.buildingImage.sprite = BuildingImageFactory.Instance.GetBuildingImage(level, worldType);
        }
    }
}
