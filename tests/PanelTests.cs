/*
 * Drives the game's UI panels through TestGame.Play scripts of open, tap and wait commands.
 * Results are judged from three sources: the text Play returns, which carries tracked events and
 * logged actions; TestGame.Shown, for visibility; and TestGame.Value and Saved, for bound values
 * and persisted player data. Some tests call TestGame.Start or set data before opening a panel.
 * The others work on whatever game state the shared TestGame already holds.
 */
using BrataRen.CityMerge;
using BrataRen.CityMerge.UI;
using BrataRen.CityMerge.UI.Views;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.UI;
using UnityEngine;
using Xunit;

public class PanelTests
{
    [Fact]
    public void SettingsToggleSoundAndMusicSaveThemAndTrackIt()
    {
        // The starting sound setting is kept so the assertions hold whichever way it began.
        var sound = TestGame.Player.AudioEnabled;
        // Sound is toggled once and music twice. Sound therefore ends flipped, while music ends
        // where it started with both its off and on events tracked.
        var output = TestGame.Play("open settings_panel", "tap settings_panel/SoundToggler", "tap settings_panel/MusicToggler",
            "tap settings_panel/MusicToggler");
        Assert.Equal(!sound, TestGame.Player.AudioEnabled);
        // The change must show in the live player, the saved data and the bound settings value
        // alike. The button label reads off when sound ends disabled.
        Assert.Equal(!sound, TestGame.Saved().AudioEnabled);
        Assert.Equal(!sound, TestGame.Value<bool>("settings.sfx"));
        Assert.Equal(sound ? "off" : "on", TestGame.Value<string>("ui.settings.soundButton"));
        Assert.Contains(sound ? "type=sound_off" : "type=sound_on", output);
        Assert.Contains("type=music_off", output);
        Assert.Contains("type=music_on", output);
        // Music is compared live against saved, since the two toggles leave its value as it was.
        Assert.Equal(TestGame.Player.MusicEnabled, TestGame.Saved().MusicEnabled);

        var notifications = TestGame.Player.LocalNotificationsEnabled;
        // The settings panel is still open from the script above, so this tap works without
        // reopening it.
        TestGame.Play("tap settings_panel/localNotificationsToggle");
        Assert.Equal(!notifications, TestGame.Saved().LocalNotificationsEnabled);
    }

    [Fact]
    public void SettingsShowTheUserIdMailSupportAndClose()
    {
        var output = TestGame.Play("open settings_panel", "tap settings_panel/EmailButton");
        var userId = CityMergeServices.GetUserService().GetUserID();
        // The panel shows the same user id the user service reports.
        Assert.Contains("Content: settings_panel/userIdText = " + userId, output);
        Assert.False(TestGame.Shown("settings_panel/restorePurchases"));
        // The support mail opens as a mailto address. Its URL-encoded subject and body carry the
        // user id and the version with its build number, with %20 for spaces and %0a for line
        // breaks.
        Assert.Contains("Opened URL: mailto:support@mergetown.example?subject=MergeTown!%20Support&body=User%20ID:%20" + userId +
                        "%0aVersion:%201.0.0(1)%0a", output);
        TestGame.Play("tap settings_panel/Close");
        Assert.False(TestGame.Shown("settings_panel"));
    }

    [Fact]
    public void RateUsTracksItsShowingAndLikeOpensTheStorePage()
    {
        // Opening the rating prompt is tracked. Liking opens the store page and closes the prompt,
        // and disliking closes it too.
        var output = TestGame.Play("open rate_us", "tap rate_us/likeButton");
        Assert.Contains("type=rate_us", output);
        Assert.Contains("Opened URL: https://play.google.com/store/apps/details?id=com.brataren.mergetown", output);
        Assert.False(TestGame.Shown("rate_us"));
        TestGame.Play("open rate_us", "tap rate_us/unlikeButton");
        Assert.False(TestGame.Shown("rate_us"));
    }

    [Fact]
    public void DoubledPanelDoublesTheEarnedCoinsOnClose()
    {
        TestGame.Start();
        // Closing the doubled panel is expected to double the total earned coins, from 120 to 240.
        GameDataContext.Instance.SetTotalEarnedCoin(120);
        TestGame.Play("open doubled_panel", "tap doubled_panel/closeButton");
        Assert.Equal(240, GameDataContext.Instance.GetTotalEarnedCoin());
        Assert.False(TestGame.Shown("doubled_panel"));
    }

    [Fact]
    public void DiamondsAboveTwentyBecomeCoinsOnceWithAPopup()
    {
        TestGame.Start();
        var navigation = Object.FindObjectOfType<UINavigationController>();
        TestGame.Data.SetPlayerHardCurrency(50);
        var coins = TestGame.Data.GetPlayerSoftCurrency(WorldType.First);
        var diamonds = new DiamondPanelController(navigation, GameDataContext.Instance);
        diamonds.Ready(100);
        // The 30 is the 50 held less the 20 in the test name. 30 × 1.1866666 × 100 = 3559.9998,
        // which the int cast cuts to 3559, the same figure the popup shows in color. All hard
        // currency is expected to be gone afterwards.
        Assert.Equal(coins + (int)(30f * 1.1866666f * 100.0), TestGame.Data.GetPlayerSoftCurrency(WorldType.First));
        Assert.Equal(0, TestGame.Data.GetPlayerHardCurrency());
        Assert.Contains("<color=#c95200>3559</color>", TestGame.Value<string>("ui.popup.diamond.description"));
        Assert.True(TestGame.Shown("diamond_panel"));
        TestGame.Play("tap diamond_panel/closeButton");
        Assert.False(TestGame.Shown("diamond_panel"));

        TestGame.Data.SetPlayerHardCurrency(50);
        // The same controller given diamonds again is expected to leave them untouched, so it
        // converts only once.
        diamonds.Ready(100);
        Assert.Equal(50, TestGame.Data.GetPlayerHardCurrency());

        TestGame.Data.SetPlayerHardCurrency(20);
        // With exactly 20 diamonds, a fresh controller is expected to clear them without showing
        // the popup.
        new DiamondPanelController(navigation, GameDataContext.Instance).Ready(100);
        Assert.Equal(0, TestGame.Data.GetPlayerHardCurrency());
        Assert.False(TestGame.Shown("diamond_panel"));
    }

    [Fact]
    public void RedirectClosesOrLeadsToTheCurrencyShop()
    {
        TestGame.Play("open currency_redirect_shop_view", "tap currency_redirect_shop_view/closeButton");
        Assert.False(TestGame.Shown("currency_redirect_shop_view"));
        // The shop button closes the redirect and opens the currency shop in its place.
        TestGame.Play("open currency_redirect_shop_view", "tap currency_redirect_shop_view/shopButton");
        Assert.False(TestGame.Shown("currency_redirect_shop_view"));
        Assert.True(TestGame.Shown("currency_shop_view"));
        TestGame.Play("tap currency_shop_view/closeButton");
    }

    [Fact]
    public void BottomPanelPointsAtTheCrateAfterFiveIdleSecondsAndFollowsTheWorld()
    {
        // A tap on the progress bar counts as activity, so one second later the pointer is still
        // hidden.
        TestGame.Play("tap bottom_panel/progressBarButton", "wait 1");
        Assert.False(TestGame.Shown("bottom_panel/cratePointer"));
        // Six seconds after the tap, past the five idle seconds, the pointer shows unless the land
        // already holds the maximum number of crates.
        TestGame.Play("wait 5");
        Assert.Equal(!TestGame.Value<bool>("maxCrates"), TestGame.Shown("bottom_panel/cratePointer"));
        // A fresh tap hides the pointer again within 0.2 seconds.
        TestGame.Play("tap bottom_panel/progressBarButton", "wait 0.2");
        Assert.False(TestGame.Shown("bottom_panel/cratePointer"));

        // The third world swaps the crate for the winter crate and shows the winter chest button.
        // Returning to the first world brings back the normal crate and the settings button.
        World.ChangeWorld(WorldType.Third);
        Assert.True(TestGame.Shown("bottom_panel/winterCrate"));
        Assert.False(TestGame.Shown("bottom_panel/crate"));
        Assert.True(TestGame.Shown("bottom_panel/winterChestButton"));
        World.ChangeWorld(WorldType.First);
        Assert.True(TestGame.Shown("bottom_panel/crate"));
        Assert.True(TestGame.Shown("bottom_panel/SettingsButton"));
        Assert.False(TestGame.Shown("bottom_panel/winterChestButton"));

        // A copy of the panel is started and then destroyed. Its crate staying active after the
        // world change shows that a destroyed panel no longer follows the world.
        var destroyed = Object.Instantiate(GameObject.Find("bottom_panel")).GetComponent<BottomPanelView>();
        destroyed.OnStart();
        Object.Destroy(destroyed.gameObject);
        World.ChangeWorld(WorldType.Third);
        Assert.True(destroyed.crate.activeSelf);
        // The first world is made active again at the end.
        World.ChangeWorld(WorldType.First);
    }
}
