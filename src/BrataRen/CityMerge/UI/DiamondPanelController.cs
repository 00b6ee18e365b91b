/*
 * Converts the player's diamonds into coins once and explains it in a popup. A single shared
 * instance is made through Create. Its first Ready call looks up the view and data provider,
 * registers the controller under "diamond_panel" and exchanges diamonds above the initial
 * allowance for first-world coins. It then zeroes the diamond balance and pushes the popup if any
 * coins were paid out. Later Ready calls do nothing.
 */
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services;
using BrataRen.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.CityMerge.UI
{
    public class DiamondPanelController : IUIController
    {
        private readonly UINavigationController _navigationController;
        private readonly GameDataContext _context;

        private DiamondPanelView _panelView;
        private DataProvider _dataProvider;

        /// <summary>
        /// Multiplier applied to each exchanged diamond together with the current gold-per-minute
        /// rate.
        /// </summary>
        private const float DiamondPrice = 1.1866666f;
        /// <summary>
        /// Diamonds up to this amount earn no coins; only the balance above it is exchanged.
        /// </summary>
        private const int InitialHardCurrencyValue = 20;
        
        /// <summary>
        /// Set after the first Ready call so the exchange and popup happen at most once per
        /// instance.
        /// </summary>
        private bool _isOpenedBefore;

        private static DiamondPanelController _instance;

        public DiamondPanelController(UINavigationController navigationController, GameDataContext context)
        {
            _navigationController = navigationController;
            _context = context;
        }

        public static DiamondPanelController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Returns the existing instance when there is one, so the arguments of later calls are
        /// ignored.
        /// </summary>
        public static DiamondPanelController Create(UINavigationController uiNavigationController, GameDataContext gameDataContext)
        {
            return _instance ?? (_instance = new DiamondPanelController(uiNavigationController, gameDataContext));
        }

        private void OnPanelClose()
        {
            this._navigationController.CloseView(this._panelView.viewId);
        }

        public void OnViewAppear()
        {
        }

        public void OnViewDisappear()
        {
        }
        
        /// <summary>
        /// diamonds is the balance read before the exchange, so the popup reports what the player
        /// had.
        /// </summary>
        private void Show(double diamonds, int exchangeDiamonds)
        {
            string message =
                string.Format(
                    "Diamonds are being removed.\nYou had <color=#1560e8>{0}</color> diamonds.\nYou have been rewarded with\n<color=#c95200>{1}</color> coins. Happy spending!",
                    diamonds, exchangeDiamonds);

            _context.SetDiamondPopupDescription(message);
            _navigationController.PushView("diamond_panel", false);
        }

        /// <summary>
        /// View lookup, registration and close button binding happen here on the first call, not in
        /// the constructor.
        /// </summary>
        public void Ready(double currentGoldPerMinuteCurrency)
        {
            if (!_isOpenedBefore)
            {
                _dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
                _panelView = _navigationController.GetRegisteredView<DiamondPanelView>("diamond_panel");
                _navigationController.RegisterController(this, "diamond_panel");
                _panelView.BindOnCloseButton(OnPanelClose);
                // Read before ExchangeDiamonds, which zeroes the balance.
                double playerHardCurrency = _dataProvider.GetPlayerHardCurrency();
                int exchangedDiamonds = ExchangeDiamonds(currentGoldPerMinuteCurrency);
                if (exchangedDiamonds > 0)
                {
                    Show(playerHardCurrency, exchangedDiamonds);    
                }
                _isOpenedBefore = true;
            }
        }

        private int ExchangeDiamonds(double currentGoldPerMinuteCurrency)
        {
            var exchangedCurrencyAmount = 0;
            // For example, a balance of 50 leaves 30 to exchange. At 10 gold per minute that is 30
            // × 1.1866666 × 10, roughly 355.99998, which the int cast truncates to 355 coins added
            // to the first world.
            var diamondsToExchange = _dataProvider.GetPlayerHardCurrency() - InitialHardCurrencyValue;
            if (diamondsToExchange > 0)
            {
                exchangedCurrencyAmount = (int) ((float) diamondsToExchange*DiamondPrice*currentGoldPerMinuteCurrency);
                _dataProvider.SetPlayerSoftCurrency(_dataProvider.GetPlayerSoftCurrency(WorldType.First) + exchangedCurrencyAmount, WorldType.First);
            }
            
            // The balance is zeroed even when nothing was exchanged, such as with a balance of 20
            // or less.
            _dataProvider.SetPlayerHardCurrency(0);
            
            return exchangedCurrencyAmount;
        }
    }
}
