/*
 * Checks gameManager's record keeping, the ColorHSV conversions and when interstitial ads are
 * asked for. Finish feeds one run's numbers into gameManager, saves them to gameData.dat and
 * reloads, so each check sees values that went through the file. The ad check clears the captured
 * output and restarts the level once per showAds setting before counting the logged requests.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    static string SaveFile => Path.Combine(Application.persistentDataPath, "gameData.dat");

    /// <summary>
    /// The save then load round trip makes the asserted values come back from the file, not from
    /// memory.
    /// </summary>
    static void Finish(int points, int distance, int speed, int dstry)
    {
        gameManager.instance.AddPoints(points);
        gameManager.instance.AddDistance(distance);
        gameManager.instance.AddSpeed(speed);
        gameManager.instance.AddDstry(dstry);
        gameManager.instance.SaveData();
        gameManager.instance.LoadData();
    }

    [Fact]
    public void Saving_keeps_the_best_of_each_and_adds_up_the_totals()
    {
        var game = gameManager.instance;
        Finish(700, 300, 60, 2);
        Finish(500, 900, 50, 1);
        // Bests keep the larger of each run, 700 over 500 and 900 over 300, while totals add: 700
        // + 500 = 1200 points and 2 + 1 = 3 destroyed.
        Assert.Equal((700, 900, 60, 2), (game.bestPoints, game.bestDistance, game.bestSpeed, game.bestDstry));
        Assert.Equal((1200, 1200, 3), (game.totalPoints, game.totalDistance, game.totalDstry));
    }

    [Fact]
    public void Loading_a_missing_or_malformed_file_keeps_the_values()
    {
        var game = gameManager.instance;
        Finish(700, 300, 60, 2);
        File.Delete(SaveFile);
        game.LoadData();
        Assert.Equal(700, game.bestPoints);
        // A deleted file and then unparsable text both leave the loaded values as they were.
        File.WriteAllText(SaveFile, "{not json");
        game.LoadData();
        Assert.Equal((700, 300), (game.bestPoints, game.totalDistance));
    }

    [Fact]
    public void Colours_go_to_hue_saturation_value_and_back_grey_and_black_without_hue()
    {
        var blue = new Color(0.2f, 0.5f, 1);
        // For (0.2, 0.5, 1) the maximum is 1 and the spread 0.8, so s = 0.8 and v = 1; blue being
        // largest gives hue 60 * (0.2 - 0.5) / 0.8 + 240 = 217.5.
        Assert.StartsWith("h: 217.50, s: 0.80, v: 1.00", new ColorHSV(blue).ToString());
        var back = new ColorHSV(blue).ToColor();
        Assert.Equal(0.2, back.r, 5);
        Assert.Equal(0.5, back.g, 5);
        var grey = new ColorHSV(new Color(0.5f, 0.5f, 0.5f));
        // Equal channels give no hue, shown as -1, and converting back gives the same grey.
        Assert.StartsWith("h: -1.00, s: 0.00, v: 0.50", grey.ToString());
        Assert.Equal((0.5f, 0.5f, 0.5f), (grey.ToColor().r, grey.ToColor().g, grey.ToColor().b));
        Assert.StartsWith("h: -1.00, s: 0.00, v: 0.00", new ColorHSV(Color.black).ToString());
        // Hue 360 wraps round to pure red.
        Assert.Equal(new Color(1, 0, 0), new ColorHSV(360, 1, 1).ToColor());
    }

    [Fact]
    public void Each_interstitial_is_asked_for_only_with_ads_on()
    {
        foreach (int showAds in new[] { 0, 1 })
        {
            output.GetStringBuilder().Clear();
            Start(2, () => PlayerPrefs.SetInt("showAds", showAds));
            Wait(4);
            Run("click BtnPause_Click");
            Run("click BtnReset_Click");
            Level.KillPlyr();
            Run("click BtnAdReject_Click");
            string asked = output.ToString();
            Assert.Equal(showAds == 1, asked.Contains("ad: interstitial 2"));
            // Splitting on the marker yields one more piece than there are matches, so minus one
            // counts the requests: two with ads on, none with them off.
            Assert.Equal(showAds == 1 ? 2 : 0, asked.Split("ad: interstitial 3").Length - 1);
        }
    }
}
