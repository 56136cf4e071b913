/*
 * Checks the title scene: records read from gameData.dat into its labels, ad requests logged to
 * the captured output, menu navigation through Animator flags and the host's quit flag, level
 * loading and the no-ads purchase. Each fact starts scene 1, optionally with a setup action that
 * sets PlayerPrefs first, and then clicks buttons by name through Run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Label names in the order the expected values are listed below.
    /// </summary>
    static readonly string[] records = { "BestSpeed", "BestPoints", "BestDistance", "BestDestroyed", "TotalPoints", "TotalDistance", "TotalDestroyed" };

    [Fact]
    public void First_launch_shows_the_saved_records_and_asks_for_ads()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "gameData.dat"),
            "{\"speed\":75,\"points\":120,\"distance\":900,\"dstry\":3,\"totalPoints\":400,\"totalDistance\":2000,\"totalDstry\":7}");
        Start(1);
        // Distance labels take an m suffix, so 900 shows as 900m and 2000 as 2000m.
        Assert.Equal(new[] { "75", "120", "900m", "3", "400", "2000m", "7" }, records.Select(Label));
        Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
        Assert.Contains("ad: banner 0", output.ToString());
        Assert.Contains("ad: interstitial 0", output.ToString());
        var sky = Obj("Sky").GetComponent<SpriteRenderer>().color;
        Wait(1);
        // The sky colour must change within a second, so the title background animates.
        Assert.NotEqual(sky, Obj("Sky").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void With_ads_off_the_title_hides_the_button_and_asks_for_none()
    {
        Start(1, () => PlayerPrefs.SetInt("showAds", 0));
        Assert.False(Obj("NoAdsBtn").activeSelf);
        Assert.DoesNotContain("ad:", output.ToString());
    }

    [Fact]
    public void Menus_open_and_back_leaves_them_or_quits()
    {
        Start(1);
        Run("click ShowMenu StatsMenu");
        var stats = Obj("StatsMenu").GetComponent<Animator>();
        Assert.True(stats.GetBool("in"));
        Run("key escape");
        // Escape from the stats menu sets its out flag without quitting; escape from the main menu
        // quits.
        Assert.True(stats.GetBool("out"));
        Assert.False(EngineHost.quit);
        Run("click ShowMenu MainMenu");
        Run("key escape");
        Assert.True(EngineHost.quit);
    }

    [Fact]
    public void Play_loads_the_level_and_the_shown_scene_is_not_reloaded()
    {
        Start(1);
        var hud = titleHUD.instance;
        Run("click LvlPlay_Click 1");
        // Asking for scene 1 while it is shown keeps the same titleHUD, while scene 2 loads the
        // level.
        Assert.Same(hud, Find<titleHUD>());
        Run("click LvlPlay_Click 2");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Find<levelManager>());
    }

    [Fact]
    public void No_ads_is_sold_only_when_paid_for()
    {
        Start(1);
        Run("click BuyNoAds");
        Run("click REstorePurchases");
        // Without an owned product neither button turns ads off or hides the button.
        Assert.Equal(1, PlayerPrefs.GetInt("showAds"));
        Assert.True(Obj("NoAdsBtn").activeSelf);

        foreach (var button in new[] { "BuyNoAds", "REstorePurchases" })
        {
            // Each button is tried on a fresh title with the no-ads product marked owned, and
            // either one alone sets showAds to 0 and hides the button.
            Start(1);
            Store.MarkOwned(IAPManager.noAds);
            Run("click " + button);
            Assert.Equal(0, PlayerPrefs.GetInt("showAds"));
            Assert.False(Obj("NoAdsBtn").activeSelf);
        }
    }
}
