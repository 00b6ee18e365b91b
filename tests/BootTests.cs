/*
 * Checks the boot path and a few start-up singletons. After TestGame.Start, each service must be
 * reachable through ServiceLocator.Instance, and the CityMergeServices accessors must return the
 * very objects the locator holds. The privacy test drives the settings dialog with a TestGame.Play
 * command script, then inspects analytics and PlayerPrefs both in memory and on disk. The last two
 * tests never call Start: one checks that BuildingImageFactory keeps one instance and names images
 * by world and level, the other that ThreadUtils.runOnThread runs work off the calling thread.
 */
using System;
using System.Threading;
using BrataRen.CityMerge;
using BrataRen.CityMerge.Data;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core;
using BrataRen.Framework.Notification;
using BrataRen.Framework.Pooling;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.Threading;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void StartLoadsAllServicesOnceAndASecondInitializeDoesNothing()
    {
        TestGame.Start();
        var locator = ServiceLocator.Instance;
        Assert.NotNull(locator.GetService<IPersistencyService>());
        Assert.NotNull(locator.GetService<DataProvider>());
        Assert.NotNull(locator.GetService<StoreProvider>());
        Assert.NotNull(locator.GetService<StackableService>());
        Assert.NotNull(locator.GetService<PoolProvider>());
        Assert.NotNull(locator.GetService<INotification>());
        // Assert.Same, not NotNull: the static accessors must hand back the registered instances
        // themselves.
        Assert.Same(locator.GetService<IAdvertising>(), CityMergeServices.GetAds());
        Assert.Same(locator.GetService<IAdProvider>(), CityMergeServices.GetAdManager());
        Assert.NotNull(CityMergeServices.GetUserService());
        // After start, the rollback time scale stored under the GDPR client context is expected to
        // read 1.
        Assert.Equal(1f, ContextBuilder.GetData<float>("GDPRClientService", "RollbackTimeScaleValue"));

        var completed = false;
        // Start has already initialized the services, so this second call is expected to return
        // without invoking the callback.
        CityMergeServices.Initialize(() => completed = true);
        Assert.False(completed);
    }

    [Fact]
    public void DeletingDataInThePrivacyDialogClearsAnalyticsAndSavedPrefs()
    {
        TestGame.Start();
        // The cast needs the registered IAnalyticsService to be the concrete AnalyticsService,
        // whose Events list is read below. The event logged here gives the privacy deletion
        // something to clear.
        var analytics = (AnalyticsService)ServiceLocator.Instance.GetService<IAnalyticsService>();
        analytics.TrackEvent("ui", new System.Collections.Generic.Dictionary<string, string> { { "type", "test" } });
        PlayerPrefs.SetString("kept", "value");
        // Save is called so the key also reaches the PlayerPrefs file that is checked at the end.
        PlayerPrefs.Save();

        TestGame.Play("open settings_panel", "tap settings_panel/privacySettingsButton", "tap settings_panel/Close");

        Assert.Empty(analytics.Events);
        Assert.False(PlayerPrefs.HasKey("kept"));
        // Reading the file shows the deletion reached disk, not only the in-memory prefs.
        Assert.DoesNotContain("kept", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void BuildingImageFactoryIsLoadedOnceAndGivesEachWorldsLevelImage()
    {
        // Two reads returning the same object show the factory is created once and then reused.
        Assert.Same(BuildingImageFactory.Instance, BuildingImageFactory.Instance);
        // Image names follow building_<world>_<level>, so level 4 of the third world gives
        // building_third_4.
        Assert.Equal("building_first_0", BuildingImageFactory.Instance.GetBuildingImage(0, BrataRen.CityMerge.WorldArea.WorldType.First).name);
        Assert.Equal("building_third_4", BuildingImageFactory.Instance.GetBuildingImage(4, BrataRen.CityMerge.WorldArea.WorldType.Third).name);
    }

    [Fact]
    public void RunOnThreadRunsTheActionOnANewThread()
    {
        var threadId = 0;
        // Join blocks until the new thread ends, so threadId is written before the asserts run.
        // Managed thread ids are never 0, so a non-zero value proves the action ran.
        ThreadUtils.runOnThread(() => threadId = Environment.CurrentManagedThreadId).Join();
        Assert.NotEqual(0, threadId);
        Assert.NotEqual(Environment.CurrentManagedThreadId, threadId);
    }
}
