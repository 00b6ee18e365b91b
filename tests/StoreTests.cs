/*
 * Checks the paid store items through the Android store adapter registered as StoreProvider.
 * MarkPaid lets a product's purchase succeed and MarkRestored reports it as restored; a product
 * marked neither way fails to buy. Purchases are driven by TestGame.Play taps, with results read
 * from saved player data, popup values and the text Play returns. MarkedAsCheater reads the
 * persisted revenueCheater flag, which the faster-crates and remove-ads purchases are expected to
 * set.
 */
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.WorldArea;
using BrataRen.CityMerge.Components;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Store;
using Entitas;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// The cast needs the registered StoreProvider to be the AndroidStoreAdapter, whose MarkPaid
    /// and MarkRestored the tests call.
    /// </summary>
    private static AndroidStoreAdapter Store => (AndroidStoreAdapter)ServiceLocator.Instance.GetService<StoreProvider>();

    private static bool MarkedAsCheater()
    {
        return ServiceLocator.Instance.GetService<IPersistencyService>().GetBool("revenueCheater");
    }

    [Fact]
    public void CurrencyShopListsTheStoreItemsAndAnUnpaidPurchaseFails()
    {
        var output = TestGame.Play("open currency_shop_view");
        // Opening is tracked as storeOpen. A shown item6 means at least seven items are listed,
        // and no loading panel remains.
        Assert.Contains("step=storeOpen", output);
        Assert.True(TestGame.Shown("currency_shop_view/shopItemRoot/item6"));
        Assert.Equal("$3.99", TestGame.Value<string>("ui.currencyshop.items[2].priceText"));
        Assert.False(TestGame.Shown("loading_panel"));

        // item4 sells permanent_crate_tier4, which is not marked paid. The purchase fails, is
        // tracked with its id and shows the failure popup.
        output = TestGame.Play("tap currency_shop_view/shopItemRoot/item4/buyButton");
        Assert.Contains("step=fail, item=permanent_crate_tier4", output);
        Assert.Equal("Purchase Failed!", TestGame.Value<string>("ui.popup.info.title"));
        Assert.True(TestGame.Shown("info_panel"));
        TestGame.Play("tap info_panel/closeButton", "tap currency_shop_view/closeButton");
        Assert.False(TestGame.Shown("currency_shop_view"));
    }

    [Fact]
    public void EachPaidPerkOfTheCurrencyShopIsAppliedAndSaved()
    {
        TestGame.Start();
        // The perk flags are cleared first so each purchase's effect can be seen.
        TestGame.Player.PurchasedDropIncrease = false;
        TestGame.Player.PurchasedMoreMysteryBooster = false;
        TestGame.Player.RemoveAds = false;
        // Marking these four products paid lets the later taps succeed. item0, item1, item2 and
        // item6 sell them in the same order as listed here.
        foreach (var id in new[] { "permanent_crate_2x", "permanent_mystery_chance", "permanent_crate_tier2", "permanent_crate_tier6" })
        {
            Store.MarkPaid(id);
        }

        TestGame.Play("open currency_shop_view", "tap currency_shop_view/shopItemRoot/item0/buyButton");
        // The faster-crates perk also removes ads and marks the player, and the shop closes after
        // the purchase.
        Assert.True(TestGame.Saved().PurchasedDropIncrease);
        Assert.True(TestGame.Saved().RemoveAds);
        Assert.Equal("PURCHASED PERMANENT\nFASTER CRATES", TestGame.Value<string>("ui.popup.info.text"));
        Assert.False(TestGame.Shown("currency_shop_view"));
        Assert.True(MarkedAsCheater());

        TestGame.Play("open currency_shop_view", "tap currency_shop_view/shopItemRoot/item1/buyButton");
        Assert.True(TestGame.Saved().PurchasedMoreMysteryBooster);
        // Buying tier six and then tier two leaves tier two, so a paid purchase sets the tier even
        // when it is lower.
        TestGame.Play("open currency_shop_view", "tap currency_shop_view/shopItemRoot/item6/buyButton");
        Assert.Equal(BetterCrateType.TierSix, TestGame.Saved().BetterCrateType);
        TestGame.Play("open currency_shop_view", "tap currency_shop_view/shopItemRoot/item2/buyButton");
        Assert.Equal(BetterCrateType.TierTwo, TestGame.Saved().BetterCrateType);
        Assert.Equal("PURCHASED PERMANENT\nBETTER CRATES", TestGame.Value<string>("ui.popup.info.text"));
        TestGame.Play("tap info_panel/closeButton");
    }

    [Fact]
    public void RestoredItemsApplyTheirPerksWithoutLoweringTheCrateTier()
    {
        TestGame.Start();
        TestGame.Player.BetterCrateType = BetterCrateType.TierFive;
        TestGame.Player.PurchasedMoreMysteryBooster = false;
        // Restores are applied on opening the shop. The restored tier three does not replace the
        // tier five already held, while the mystery booster is set.
        Store.MarkRestored("permanent_crate_tier3");
        Store.MarkRestored("permanent_mystery_chance");
        TestGame.Play("open currency_shop_view", "tap currency_shop_view/closeButton");
        Assert.Equal(BetterCrateType.TierFive, TestGame.Player.BetterCrateType);
        Assert.True(TestGame.Saved().PurchasedMoreMysteryBooster);

        // With the tier lowered to two, the same restored tier three is applied on the next
        // opening and raises it to three.
        TestGame.Player.BetterCrateType = BetterCrateType.TierTwo;
        TestGame.Play("open currency_shop_view", "tap currency_shop_view/closeButton");
        Assert.Equal(BetterCrateType.TierThree, TestGame.Player.BetterCrateType);
    }

    [Fact]
    public void RemoveAdsShowsThePriceFailsUnpaidAndRemovesAdsWhenPaid()
    {
        TestGame.Start();
        TestGame.Player.RemoveAds = false;
        // Unpaid, the purchase fails with the failure popup and leaves RemoveAds off, while the
        // price text reads $2.99.
        TestGame.Play("open remove_ads_popup", "tap remove_ads_popup/buyRemoveAdsButton");
        Assert.Equal("$2.99", TestGame.Text("remove_ads_popup/priceText"));
        Assert.Equal("Purchase Failed!", TestGame.Value<string>("ui.popup.info.title"));
        Assert.False(TestGame.Player.RemoveAds);

        // Once paid, the same button saves RemoveAds, hides the remove-ads button, confirms with a
        // popup, closes the offer and marks the player.
        Store.MarkPaid("mergetown_removeads");
        TestGame.Play("tap info_panel/closeButton", "tap remove_ads_popup/buyRemoveAdsButton");
        Assert.True(TestGame.Saved().RemoveAds);
        Assert.False(TestGame.Value<bool>("ui.button.removeads.active"));
        Assert.Equal("PURCHASED REMOVE ADS", TestGame.Value<string>("ui.popup.info.text"));
        Assert.False(TestGame.Shown("remove_ads_popup"));
        Assert.True(MarkedAsCheater());
        TestGame.Play("tap info_panel/closeButton");
    }

    [Fact]
    public void StarterPackShowsItsOfferOnceFailsUnpaidAndCancels()
    {
        TestGame.Start();
        // Clearing firstStarterPackShow and resetting the pack data makes the next opening count
        // as the first showing.
        ServiceLocator.Instance.GetService<IPersistencyService>().SetBool("firstStarterPackShow", false, false);
        TestGame.Player.StarterPackData.Reset();
        var output = TestGame.Play("open starter_pack_panel");
        Assert.Equal("STARTER PACK", TestGame.Value<string>("ui.popup.starterpack.title"));
        Assert.Equal("$4.99", TestGame.Text("starter_pack_panel/priceText"));
        Assert.Contains("step=first_pop_up", output);
        // Cancelling and opening again must not track first_pop_up a second time.
        Assert.DoesNotContain("first_pop_up", TestGame.Play("tap starter_pack_panel/CancelButton", "open starter_pack_panel"));
        Assert.False(TestGame.Shown("loading_panel"));

        // In the LastChanceCooldown state the pack is retitled as a last-chance pack.
        TestGame.Player.StarterPackData.State = Game.Scripts.Data.StarterPackState.LastChanceCooldown;
        TestGame.Play("tap starter_pack_panel/CancelButton", "open starter_pack_panel");
        Assert.Equal("LAST CHANCE\nPACK", TestGame.Value<string>("ui.popup.starterpack.title"));
        TestGame.Play("tap starter_pack_panel/CancelButton");
        Assert.False(TestGame.Shown("starter_pack_panel"));
    }

    [Fact]
    public void StarterPackFailsUnpaidAndWhenPaidGivesHoursOfGoldRemovesAdsAndRaisesTheCrateTier()
    {
        // Not yet marked paid, the starter pack purchase fails like the other items.
        var output = TestGame.Play("open starter_pack_panel", "tap starter_pack_panel/buyButton");
        Assert.Contains("step=purchase_failed", output);
        Assert.Equal("Purchase Failed!", TestGame.Value<string>("ui.popup.info.title"));

        var first = BrataRen.CityMerge.GameDataContext.Instance.Worlds[0];
        // A generator with softCurrencyGen 3 is added to the first world. The expected gold below
        // is 3 × 3600 × hours of its output.
        var generator = new Entity();
        generator.AddComponent(new SoftCurrencyGenerator { softCurrencyGen = 3, softCurrencyGenPeriod = 1 });
        first.WorldManager.Entities.Add(generator);
        Store.MarkPaid("mergetown_starterpack");
        // Without ad removal the pack grants 1.5 hours: 3 × 3600 × 1.5 = 16200 gold. A player who
        // already has it gets 2 hours: 21600.
        foreach (var (removeAds, hours) in new[] { (false, 1.5), (true, 2.0) })
        {
            TestGame.Player.RemoveAds = removeAds;
            TestGame.Player.BetterCrateType = BetterCrateType.None;
            var coins = TestGame.Data.GetPlayerSoftCurrency(WorldType.First);
            // Each round first closes the popup left by the step before: the failure popup in the
            // first round, the success popup in the second.
            TestGame.Play("tap info_panel/closeButton", "open starter_pack_panel", "tap starter_pack_panel/buyButton");
            Assert.Equal(coins + 3 * 3600 * hours, TestGame.Saved().NewWorldData[0].Currency);
            Assert.True(TestGame.Saved().RemoveAds);
            Assert.True(TestGame.Saved().PurchasedStarterpack);
            // The tier is reset to None each round, and the pack raises it to tier three. The pack
            // also removes ads, is saved as purchased and hides its button.
            Assert.Equal(BetterCrateType.TierThree, TestGame.Saved().BetterCrateType);
            Assert.False(TestGame.Value<bool>("ui.button.starterpack.active"));
            Assert.False(TestGame.Shown("starter_pack_panel"));
        }
        // The generator is removed so its income does not stay in the shared first world.
        first.WorldManager.Entities.Remove(generator);
        TestGame.Play("tap info_panel/closeButton");
    }
}
