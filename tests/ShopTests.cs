/*
 * Checks the building shop and the land it fills in the first world, plus the prestige reset.
 * EmptyLand starts the game, switches to the first world and clears its entities and grid cells,
 * so each shop test begins on empty land. Crates then lists the crate id of every entity there,
 * which expects each entity to carry a CrateComponent. Purchases are read back from saved data,
 * from the text Play returns and from popup values bound to the UI. PrestigeTests zeroes world
 * experience and adds a chosen amount to reach a given level before driving the prestige panels.
 */
using System.Linq;
using BrataRen.CityMerge;
using BrataRen.CityMerge.Components;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services;
using UnityEngine;
using Xunit;

public class ShopTests
{
    private static World First => GameDataContext.Instance.Worlds[0];

    private static string[] Crates()
    {
        return First.GetAllEntities().Select(e => e.GetComponent<CrateComponent>().crateId).ToArray();
    }

    private static void EmptyLand()
    {
        TestGame.Start();
        World.ChangeWorld(WorldType.First);
        // Both the entity list and the grid cells are cleared, so each test starts with no crates.
        First.WorldManager.Entities.Clear();
        First.GridController.ClearCells();
    }

    [Fact]
    public void ShopListsTheBuildingsAndBuyingOneSpendsGoldForACrate()
    {
        EmptyLand();
        TestGame.Data.SetPlayerSoftCurrency(1000, WorldType.First);
        // The price is read before buying, because buying raises it.
        var cost = TestGame.Data.GetPurchaseCostOfBuildingId("residential_0");
        var output = TestGame.Play("open shop_panel_view", "tap shop_panel_view/shopItemRoot/item0/buyButton");
        Assert.Equal("building_first_0", GameObject.Find("shop_panel_view/shopItemRoot/item0/buildingImage").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // The saved currency is 1000 less that price.
        Assert.Equal(1000 - cost, TestGame.Saved().NewWorldData[0].Currency, 3);
        Assert.Equal(new[] { "crate_first_residential" }, Crates());
        Assert.True(First.GetAllEntities().Single().GetComponent<CrateComponent>().wasPurchased);
        // The next residential_0 costs 15% more: cost × 1.15.
        Assert.Equal(cost * 1.15f, TestGame.Data.GetPurchaseCostOfBuildingId("residential_0"), 3);
        Assert.Contains("type=spend_soft_currency, buildingType=Residential, id=residential_0", output);
        Assert.Contains("Achievement Buy in the First world", output);

        // The second item is still locked, so tapping it only logs that it has not been unlocked.
        Assert.Contains("has not been unlocked", TestGame.Play("tap shop_panel_view/shopItemRoot/item1/buyButton"));
        // Gold equal to the old price falls short of the raised price of cost × 1.15. The purchase
        // is refused with a popup and no crate is added.
        TestGame.Data.SetPlayerSoftCurrency(cost, WorldType.First);
        TestGame.Play("tap shop_panel_view/shopItemRoot/item0/buyButton");
        Assert.Equal("NOT ENOUGH GOLD!", TestGame.Value<string>("ui.popup.info.text"));
        Assert.Single(Crates());

        // The services tab lists service_0 first. Switching back to residential and closing leaves
        // the shop hidden.
        TestGame.Play("tap info_panel/closeButton", "tap shop_panel_view/servicesTabButton");
        Assert.Equal("service_0", TestGame.Value<string>("ui.shop.items[0].id"));
        TestGame.Play("tap shop_panel_view/residentialTabButton", "tap shop_panel_view/closeButton");
        Assert.False(TestGame.Shown("shop_panel_view"));
    }

    [Fact]
    public void RewardedButtonPlaysTheVideoAndGivesAFreeCrate()
    {
        EmptyLand();
        // The reward button plays a rewarded video and spawns the movie crate instead of charging
        // gold, then closes the shop.
        var output = TestGame.Play("open shop_panel_view", "tap shop_panel_view/shopItemRoot/item0/rewardButton");
        Assert.Contains("Rewarded video played", output);
        Assert.Equal(new[] { DataProvider.MOVIE_BOX_SPAWN_ID }, Crates());
        Assert.Equal("onMovie", TestGame.Value<string>("ui.popup.info.image"));
        Assert.False(TestGame.Shown("shop_panel_view"));
        // The success event is tracked when the info popup is closed.
        Assert.Contains("type=rewarded_building_success", TestGame.Play("tap info_panel/closeButton"));
    }

    [Fact]
    public void GiftBoxGivesOneCrateThenWaitsForItsReplenishTime()
    {
        EmptyLand();
        // Waiting 300 seconds before opening lets the gift box be taken at once.
        TestGame.Play("wait 300", "open shop_panel_view", "tap shop_panel_view/mysteryBoxButton");
        Assert.Equal(new[] { DataProvider.GIFT_BOX_SHOP_ID }, Crates());
        Assert.Equal("onGift", TestGame.Value<string>("ui.popup.info.image"));
        // After use, the gift button gives way to a countdown button.
        Assert.False(TestGame.Shown("shop_panel_view/mysteryBoxButton"));
        Assert.True(TestGame.Shown("shop_panel_view/mysteryBoxCountDownButton"));
        TestGame.Play("tap info_panel/closeButton", "wait 100");
        // 100 seconds after the gift, 200 remain, so the replenish time is 300 seconds. Waiting
        // 201 more runs it out and brings the button back.
        Assert.Equal(200, TestGame.Value<int>("ui.shop.mysterybox.countdown"));
        TestGame.Play("wait 201");
        Assert.True(TestGame.Shown("shop_panel_view/mysteryBoxButton"));
        TestGame.Play("tap shop_panel_view/closeButton");
    }

    [Fact]
    public void AFullLandTakesNoMoreCrates()
    {
        EmptyLand();
        TestGame.Data.SetPlayerSoftCurrency(1000, WorldType.First);
        var house = TestGame.Data.GetBuildingById("residential_0");
        // Crates are spawned until the spawn controller refuses, which the test expects at 16
        // crates.
        while (First.CrateSpawnController.CanSpawnBuilding(house))
        {
            First.CrateSpawnController.SpawnCrate(house, true, "test");
        }
        Assert.Equal(16, Crates().Length);
        Assert.True(TestGame.Value<bool>("maxCrates"));
        // Buying on full land is refused with a land popup and leaves the 1000 gold untouched.
        TestGame.Play("open shop_panel_view", "tap shop_panel_view/shopItemRoot/item0/buyButton");
        Assert.Equal("NOT ENOUGH LAND!", TestGame.Value<string>("ui.popup.info.text"));
        Assert.Equal(1000, TestGame.Data.GetPlayerSoftCurrency(WorldType.First));
        TestGame.Play("tap info_panel/closeButton", "tap shop_panel_view/closeButton");
        // The land is emptied again so the 16 crates are gone from the shared first world.
        EmptyLand();
    }
}

public class PrestigeTests
{
    /// <summary>
    /// Zeroes the first two worlds' experience, then adds exp to the first. levels[i] holds the
    /// experience for level i + 1, so levels[18] gives level 19.
    /// </summary>
    private static void ResetFirstWorld(long exp)
    {
        TestGame.Start();
        TestGame.Player.NewWorldData[0].Exp = 0;
        TestGame.Player.NewWorldData[1].Exp = 0;
        TestGame.Data.AddExperience(exp, WorldType.First);
    }

    [Fact]
    public void ReachingLevelTwentyEnablesThePrestigeButton()
    {
        var levels = TestGame.Data.GameData.levels;
        ResetFirstWorld(levels[18]);
        Assert.Equal(19, TestGame.Data.GetRealPlayerLevel(WorldType.First));
        Assert.False(TestGame.Value<bool>("First.ui.button.world.prestige"));
        // Adding the gap up to levels[19] reaches level 20, which turns the prestige button on.
        TestGame.Data.AddExperience(levels[19] - levels[18], WorldType.First);
        Assert.True(TestGame.Value<bool>("First.ui.button.world.prestige"));
        // The button's animation is expected exactly while the prestige tutorial flag is not yet
        // set.
        Assert.Equal(!ServiceLocator.Instance.GetService<IPersistencyService>().GetBool("prestigeTutorial"),
            TestGame.Value<bool>("ui.button.world.prestigeAnimation"));
    }

    [Fact]
    public void PrestigeResetsTheWorldsAndRaisesTheBonus()
    {
        // Level 25 experience, 500 gold and a crate in both the first and third worlds give the
        // reset something to clear.
        ResetFirstWorld(TestGame.Data.GameData.levels[24]);
        TestGame.Data.SetPlayerSoftCurrency(500, WorldType.First);
        var first = GameDataContext.Instance.Worlds[0];
        first.CrateSpawnController.SpawnCrate(TestGame.Data.GetBuildingById("residential_0"), true, "test");
        var third = GameDataContext.Instance.Worlds[2];
        third.CrateSpawnController.SpawnCrate(TestGame.Data.GetBuildingById("residential_0"), true, "test");
        // The prestige state and bonus are captured before prestige so their growth can be checked
        // afterwards.
        var state = TestGame.Player.NewWorldData[0].PrestigeState;
        var bonus = TestGame.Player.NewWorldData[1].PrestigeBonus;

        // Cancelling the warning leaves the gold unchanged and hides the warning.
        TestGame.Play("open prestige_panel", "tap prestige_panel/DoItButton", "tap warning_panel/cancelButton");
        Assert.Equal(500, TestGame.Data.GetPlayerSoftCurrency(WorldType.First));
        Assert.False(TestGame.Shown("warning_panel"));

        var output = TestGame.Play("open prestige_panel", "tap prestige_panel/DoItButton", "tap warning_panel/confirmButton");
        // The info text shows the 15% the bonus rises by, matching bonus × 1.15 below.
        Assert.Contains("<color=#98229B>15%</color>", TestGame.Value<string>("First.ui.popup.prestige.infotext"));
        var saved = TestGame.Saved();
        // Confirming is expected to do all of the following: zero the first world's gold and
        // experience, raise the prestige state by one, and empty the first and third worlds. It
        // also deactivates the second world, returns to the first, resets the starter pack to
        // Intro and logs a restart.
        Assert.Equal(0, saved.NewWorldData[0].Currency);
        Assert.Equal(0, saved.NewWorldData[0].Exp);
        Assert.Equal(state + 1, saved.NewWorldData[2].PrestigeState);
        Assert.Equal(bonus * 1.15, saved.NewWorldData[1].PrestigeBonus, 6);
        Assert.Empty(first.GetAllEntities());
        Assert.Empty(third.GetAllEntities());
        Assert.False(GameDataContext.Instance.Worlds[1].IsActive);
        Assert.Equal(WorldType.First, World.ActiveWorld);
        Assert.True(TestGame.Shown("prestige_accept_panel"));
        Assert.Equal(Game.Scripts.Data.StarterPackState.Intro, saved.StarterPackData.State);
        Assert.Contains("restart_game", output);
    }
}
