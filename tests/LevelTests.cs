/*
 * Drives the running level through a test host: each fact starts a scene, advances simulated time
 * with Wait or single Step calls, fires swipes, clicks, keys and hits through Run, then reads
 * labels, components and private fields to check the run's rules. Scene objects are found by name,
 * tag or component across EngineHost.sceneObjects, so the checks depend on those names matching
 * the scene. Statics such as Time.timeScale, the active scene and the player's fields are read
 * directly, so each check depends on the calls made before it in the same fact.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Point values per platform colour, in the same order as the platform's private _color array;
    /// a colour at index 5 is worth 10.
    /// </summary>
    static readonly int[] blockValues = { 1, 2, 3, 4, 5, 10 };

    [Fact]
    public void The_run_starts_after_the_intro_speeds_up_zooms_out_and_the_camera_follows()
    {
        Start(2);
        Wait(3);
        // The run starts when the player's body stops being kinematic, which happens between 3 and
        // 4 seconds.
        Assert.True(Player.rb.isKinematic);
        Wait(1);
        Assert.False(Player.rb.isKinematic);
        Assert.Equal("50", Label("Speed"));
        Wait(5);
        Assert.Equal("55", Label("Speed"));
        Assert.True(Find<textFX>().enabled);
        var cam = Find<camController>();
        // Camera x must equal player x plus the camera's look-ahead to 3 decimal places, so the
        // camera follows with a fixed lead.
        Assert.Equal(Player.transform.position.x + cam._lookAheadX, Camera.main.transform.position.x, 3);

        // Forcing isSpeed to 20 drives the zoom-out; after 9 seconds the size settles at 6 and the
        // look-ahead at 6 * 16 / 9 / 1.4, about 7.619.
        Player.isSpeed = 20;
        Wait(9);
        Assert.Equal(6, Camera.main.orthographicSize);
        Assert.Equal(6 * 16 / 9f / 1.4f, cam._lookAheadX, 3);
    }

    [Fact]
    public void Distance_shows_the_farthest_point_and_never_goes_down()
    {
        Play();
        Wait(2);
        int farthest = int.Parse(Label("Distance"));
        Assert.True(farthest > 10);
        // Moving the player back 15 units must leave the label at the farthest value reached; only
        // further running raises it again.
        Player.transform.position -= Vector3.right * 15;
        Wait(1);
        Assert.Equal(farthest, int.Parse(Label("Distance")));
        Wait(1);
        Assert.True(int.Parse(Label("Distance")) > farthest);
    }

    [Fact]
    public void Swipes_jump_once_until_landing_drop_through_and_dash()
    {
        Play();
        Run("swipe up");
        float jump = Player.rb.velocity.y;
        Assert.True(jump > 0);
        Player.rb.velocity = Vector2.zero;
        // A second swipe up in the air adds no vertical speed; only after touching an untagged
        // platform does a jump give the same upward speed as the first.
        Run("swipe up");
        Assert.Equal(0, Player.rb.velocity.y);
        Commands.Touch(Player.gameObject, EngineHost.sceneObjects.First(o => o.name == "Platform" && o.CompareTag("Untagged")));
        Run("swipe up");
        Assert.Equal(jump, Player.rb.velocity.y);

        var dropable = EngineHost.sceneObjects.First(o => o.CompareTag("Dropable"));
        var col = Player.GetComponent<Collider2D>();
        // Swiping down off a Dropable platform leaves the collider solid; on one it becomes a
        // trigger, and the exit message from the platform's second Collider2D makes it solid
        // again.
        Run("swipe down");
        Assert.False(col.isTrigger);
        Commands.Touch(Player.gameObject, dropable);
        Run("swipe down");
        Assert.True(col.isTrigger);
        Player.gameObject.SendMessage("OnTriggerExit2D", dropable.GetComponents<Collider2D>()[1]);
        Assert.False(col.isTrigger);

        Run("swipe right");
        Assert.True(Player.isInvc);
        Wait(0.8f);
        Assert.False(Player.isInvc);
        // A dash straight after the first one ends is refused, while one 5 seconds later is
        // accepted again.
        Run("swipe right");
        Assert.False(Player.isInvc);
        Wait(5);
        Run("swipe right");
        Assert.True(Player.isInvc);
    }

    [Fact]
    public void Platforms_colour_the_player_and_their_blocks_score_by_colour()
    {
        Play();
        // The nearest active platform to the player is taken as the one the hit touches.
        var platform = EngineHost.sceneObjects.Where(o => o.name == "Platform" && o.activeInHierarchy)
            .OrderBy(o => (o.transform.position - Player.transform.position).magnitude).First();
        Run("hit Platform");
        var colour = platform.GetComponent<SpriteRenderer>().color;
        Assert.Equal(colour, Player.GetComponent<SpriteRenderer>().color);

        var block = platform.GetComponentsInChildren<colorBlock>()[0];
        int value = block.addBlocks;
        // The platform's colour is looked up in its private _color array and that index picks the
        // expected value, so a colour at index 2 means 3; a colour missing from the array gives -1
        // and the lookup throws, failing the test.
        Assert.Equal(blockValues[Array.IndexOf(Field<Color[]>(platform.GetComponent<platformClr>(), "_color"), colour)], value);
        Commands.Touch(Player.gameObject, block.gameObject);
        // Points start at zero here, so the label equals the single block's value.
        Assert.Equal(value.ToString(), Label("Points"));
        Assert.False(block.gameObject.activeSelf);
        var popup = EngineHost.sceneObjects.First(o => o.name == "Popup(Clone)" && o.activeSelf).GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("+" + value, popup.text);
        Assert.Equal(colour, popup.color);

        // Recycled off screen: a colour picked anew, the block back in place with that colour's value.
        var place = block.transform.localPosition;
        // The block is lifted 3 units so that the recycle putting it back at its stored local y
        // can be seen.
        block.transform.position += Vector3.up * 3;
        platform.SendMessage("OnBecameInvisible");
        Assert.True(block.gameObject.activeSelf);
        Assert.Equal(place.y, block.transform.localPosition.y);
        colour = platform.GetComponent<SpriteRenderer>().color;
        Assert.Equal(colour, block.GetComponent<SpriteRenderer>().color);
        Assert.Equal(blockValues[Array.IndexOf(Field<Color[]>(platform.GetComponent<platformClr>(), "_color"), colour)], block.addBlocks);
    }

    [Fact]
    public void Spawners_fill_empty_lanes_and_put_hurdles_and_items_on_ground()
    {
        Start(2);
        Wait(1);
        var at = Find<spawner>().transform.position;
        // Probes at heights 0, 2.5 and 5 above the spawner with a tiny circle; 1 << platformLayer
        // turns the layer number into a mask, so each lane must hold a platform.
        Assert.All(new[] { 0, 2.5f, 5 }, y => Assert.NotNull(Physics2D.OverlapCircle(at + Vector3.up * y, 0.01f, 1 << Scenes.platformLayer)));

        // The hint shows on a hurdle's first three appearances only.
        var hinted = EngineHost.sceneObjects.First(o => o.GetComponent<killTrigger>()?.sp != null);
        // Select is lazy, so these four activations run only when Assert.Equal enumerates the
        // sequence, in order.
        var shown = Enumerable.Range(0, 4).Select(i =>
        {
            hinted.SetActive(true);
            bool hint = hinted.GetComponent<killTrigger>().sp.activeSelf;
            hinted.SetActive(false);
            return hint;
        });
        Assert.Equal(new[] { true, true, true, false }, shown);

        // The spawner's hurdles and items, checked in the frame they appear; its lane probe is a frame
        // old, so a frame's travel (0.5) is allowed.
        var seen = new System.Collections.Generic.HashSet<GameObject>();
        int appeared = 0;
        // Hurdles and items from the spawner's private pools are watched together.
        var pool = Field<GameObject[]>(Find<spawner>(), "_hrdls").Concat(Field<GameObject[]>(Find<spawner>(), "_items")).ToList();
        for (int i = 0; i < 60 * 40; i++)
        {
            EngineHost.Step();
            // Dropping inactive objects from the set lets a pooled object that reappears be
            // checked again.
            seen.RemoveWhere(o => !o.activeSelf);
            foreach (var o in pool.Where(o => o.activeSelf && seen.Add(o)).ToList())
                Assert.True(++appeared > 0 && Physics2D.OverlapCircle(o.transform.position - Vector3.up * 0.26f, 0.5f, 1 << Scenes.platformLayer));
        }
        // More than 3 appearances over the 2400 steps shows the loop saw enough to mean something.
        Assert.True(appeared > 3);

        // itmSpawner spawns only over ground.
        var items = Find<itmSpawner>();
        var spawned = Field<GameObject[]>(items, "_Objs");
        foreach (var o in spawned) o.SetActive(false);
        // Raised 50 units so there is no ground beneath, and Spawn must then activate nothing.
        items.transform.position += Vector3.up * 50;
        items.gameObject.SendMessage("Spawn");
        Assert.DoesNotContain(spawned, o => o.activeSelf);
        items.transform.position = EngineHost.sceneObjects.First(o => o.name == "Platform" && o.activeInHierarchy).transform.position;
        items.gameObject.SendMessage("Spawn");
        Assert.Contains(spawned, o => o.activeSelf);

        // A hurdle that appears over a block hides it.
        var block = EngineHost.sceneObjects.First(o => o.name == "Block" && o.activeInHierarchy);
        var hurdle = EngineHost.sceneObjects.First(o => o.name == "Hurdle" && !o.activeSelf);
        hurdle.transform.position = block.transform.position;
        hurdle.SetActive(true);
        Assert.False(block.activeSelf);
    }

    [Fact]
    public void Hurdles_break_when_invincible_and_otherwise_cost_a_life_with_a_speed_floor()
    {
        Play();
        Player.AddInvc(5);
        Place("Hurdle");
        Run("hit Hurdle");
        // With 5 seconds of invincibility the hit scores 100 points and counts one destroyed
        // hurdle.
        Assert.Equal("100", Label("Points"));
        Assert.Equal(1, Level.dstry);
        Assert.DoesNotContain(EngineHost.sceneObjects, o => o.name == "Hurdle" && o.activeSelf);
        // Waiting 6 seconds outlasts the invincibility, so the following hits cost lives.
        Wait(6);

        // 17 falls to the floor of 10 (shown 50); 25 loses 8. The ramp is held so moveSpeed stays as set.
        Level.StopCoroutine(Field<UnityEngine.Coroutine>(Level, "_speedCo"));
        // Both shown values are five times the resulting moveSpeed: 10 gives 50 and 17 gives 85.
        foreach (var (speed, lives, shown) in new[] { (17, 2, "50"), (25, 3, "85") })
        {
            Level.lives = lives;
            Player.moveSpeed = speed;
            Place("Hurdle");
            Run("hit Hurdle");
            // Right after the hit time runs below a tenth of normal, then returns to 1 by the time
            // the player sprite is hidden.
            Assert.True(Time.timeScale < 0.1f);
            WaitFor(() => !Player.GetComponent<SpriteRenderer>().enabled, 6);
            Assert.Equal(1f, Time.timeScale);
            // The lives label drops by exactly one per hit, after which the sprite shows again.
            WaitFor(() => Label("Lives") == "Lives - " + (lives - 1), 2);
            Assert.True(Player.GetComponent<SpriteRenderer>().enabled);
            Assert.Equal(shown, Label("Speed"));
        }
    }

    [Fact]
    public void Death_saves_the_records_shows_the_finish_menu_and_the_title_shows_them()
    {
        // With no rewarded video on offer the first death skips the ad menu and leaves time
        // running.
        ConsoliAds.Instance.rewardedVideoAvailable = false;
        Play();
        Wait(3);
        Run("hit Block");
        string points = Label("Points"), distance = Label("Distance");
        Level.KillPlyr();
        // One death with the starting lives leaves -1, and a second death removes the player.
        Assert.Equal(-1, Level.lives);
        Assert.False(Obj("AdMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Level.KillPlyr();
        Assert.False(Player.gameObject.activeSelf);
        Wait(3.1f);
        Assert.True(Obj("FinishMenu").activeSelf);
        Run("key escape");
        // Escape from the finish menu loads scene 1 after about a second, where the saved records
        // must match this run.
        Wait(1.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(points, Label("BestPoints"));
        Assert.Equal(points, Label("TotalPoints"));
        // Distance labels on the title carry an m suffix, trimmed before comparing.
        Assert.Equal(distance, Label("BestDistance").TrimEnd('m'));
    }

    [Fact]
    public void A_rewarded_video_continues_the_run_and_rejecting_it_ends_it()
    {
        Play();
        Level.KillPlyr();
        Assert.True(Obj("AdMenu").activeSelf);
        // With a video available the first death freezes time at 0 behind the ad menu.
        Assert.Equal(0f, Time.timeScale);
        Run("click BtnAdReward_Click");
        Assert.False(Obj("AdMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Taking the reward resumes at normal speed with lives at 0 and logs the ad request.
        Assert.Equal(0, Level.lives);
        Assert.Contains("ad: rewarded video", output.ToString());

        // Pausing over the frozen offer and resuming must not leave the death frozen too.
        Level.KillPlyr();
        Assert.True(Obj("AdMenu").activeSelf);
        Run("key escape");
        // Two escapes pause and resume over the frozen offer before rejecting it.
        Run("key escape");
        Run("click BtnAdReject_Click");
        Wait(3.1f);
        Assert.True(Obj("FinishMenu").activeSelf);
    }

    [Fact]
    public void Pickups_give_invincibility_ending_in_a_shockwave_and_a_magnet_for_blocks()
    {
        Play();
        Place("Invincibility");
        Run("hit Invincibility");
        Assert.True(Player.isInvc);
        var hurdle = Place("Hurdle", 30);
        Wait(6);
        Assert.False(Player.isInvc);
        Assert.False(hurdle.activeSelf);
        Assert.True(Field<ParticleSystem>(Find<spawner>(), "_shockFX").isPlaying);

        var block = EngineHost.sceneObjects.First(o => o.name == "Block" && o.activeInHierarchy);
        Place("Magnet");
        Run("hit Magnet");
        block.transform.position = Player.transform.position + new Vector3(3, 3);
        Wait(0.1f);
        Assert.True((block.transform.position - Player.transform.position).magnitude < 1);
    }

    [Fact]
    public void Pause_resume_and_escape()
    {
        Play();
        Run("click BtnPause_Click");
        Assert.True(Obj("PauseMenu").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("click BtnResume_Click");
        Assert.False(Obj("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Run("key escape");
        Assert.True(Obj("PauseMenu").activeSelf);
        Run("key escape");
        Assert.False(Obj("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Restart_reloads_the_level_and_main_menu_loads_the_title()
    {
        Play();
        var first = Level;
        Run("click BtnReset_Click");
        Wait(1.1f);
        Assert.NotSame(first, Level);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Each button is tried from a fresh Play, since the previous one left the title scene
        // loaded.
        foreach (var button in new[] { "BtnEnd_Click", "Mainmenu" })
        {
            Play();
            Run("click " + button);
            Wait(1.1f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void The_sun_turns_day_to_night_and_back_and_each_weather_comes_and_goes()
    {
        Start(2);
        var theSun = Find<sun>();
        // CancelInvoke stops the sun's scheduled calls, so weather only starts when a coroutine is
        // started below.
        theSun.CancelInvoke();
        var night = Obj("NightBG").GetComponent<SpriteRenderer>();
        var light = Obj("SunLight").GetComponent<Light>();
        Wait(7);
        Assert.Equal(0, night.color.a);
        // With _speed at 2 the night fades fully in within 14 seconds and the sun light reaches 0;
        // at 2 again it fades back out within 8.
        SetField(theSun, "_speed", 2f);
        Wait(14);
        Assert.Equal(1, night.color.a);
        Assert.Equal(0, light.intensity);
        SetField(theSun, "_speed", 2f);
        Wait(8);
        Assert.Equal(0, night.color.a);

        foreach (var (weather, effect) in new[] { ("RainCo", "Rain"), ("SnowFallCo", "SnowFall"), ("StormCo", "Storm") })
        {
            // Each weather coroutine is started by name; its effect must be playing after 7
            // seconds and stopped 60 seconds later.
            theSun.StartCoroutine(weather);
            Wait(7);
            Assert.True(Obj(effect).GetComponent<ParticleSystem>().isPlaying);
            Wait(60);
            Assert.False(Obj(effect).GetComponent<ParticleSystem>().isPlaying);
        }
    }

    [Fact]
    public void Popups_rise_and_hide_labels_pulse_and_stop_the_title_turns_and_hides_menus_fill_their_parent()
    {
        Start(2);
        var title = Obj("TitleText");
        Wait(1);
        // The title is turned within a second and hidden by about 3 seconds.
        Assert.NotEqual(0, title.transform.localRotation.eulerAngles.z);
        Wait(2.1f);
        Assert.False(title.activeSelf);

        // Adding blocks spawns a popup that rises within half a second and hides by 1.1 seconds.
        Level.AddBlocks(3, Color.white);
        var popup = EngineHost.sceneObjects.First(o => o.name == "Popup(Clone)" && o.activeSelf);
        float y = popup.transform.position.y;
        Wait(0.5f);
        Assert.True(popup.transform.position.y > y);
        Wait(0.6f);
        Assert.False(popup.activeSelf);

        var pulse = Find<textFX>();
        pulse.enabled = true;
        Wait(0.1f);
        // An enabled textFX scales the text, then disables itself within 2 seconds with the scale
        // back at 1.
        Assert.NotEqual(1, pulse.transform.localScale.x);
        Wait(2);
        Assert.False(pulse.enabled);
        Assert.Equal(1, pulse.transform.localScale.x);

        // A fresh RectTransform with offsets of 20 shows that adding menu resets both offsets to
        // zero.
        var panel = new GameObject("Panel", typeof(RectTransform));
        var rect = panel.GetComponent<RectTransform>();
        rect.offsetMin = rect.offsetMax = new Vector2(20, 20);
        panel.AddComponent<menu>();
        Assert.Equal(Vector2.zero, rect.offsetMin);
        Assert.Equal(Vector2.zero, rect.offsetMax);
    }
}
