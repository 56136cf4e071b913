// The host's part of the game's build: its scenes, made in code as Unity's loader makes them from scene
// files, with the objects, components and serialized fields the scripts look up, and blank art.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These layer numbers are used both as object layers and in masks as 1 &lt;&lt; layer. Blocks
    /// and items give 256 | 512 = 768, and platforms give 1024.
    /// </summary>
    public const int blockLayer = 8, itemLayer = 9, platformLayer = 10;
    /// <summary>
    /// The six colours go to every platform's platformClr and also size the player's PaintFX array,
    /// one effect per colour.
    /// </summary>
    static readonly Color[] colours =
    {
        new Color(0.9f, 0.2f, 0.2f), new Color(1, 0.6f, 0.1f), new Color(1, 0.9f, 0.2f),
        new Color(0.3f, 0.8f, 0.3f), new Color(0.2f, 0.5f, 1), new Color(0.6f, 0.3f, 0.9f),
    };
    /// <summary>
    /// This counts the objects parked so far, and each one parks 20 units further left than the
    /// last.
    /// </summary>
    static int _parked;

    // Build index 0 is blank: the game starts at 1, the title; 2 is the level.
    public static void Register()
    {
        // The index in this list is the build index, so the order of the adds matters. Clearing
        // first keeps a second Register from doubling the list.
        EngineHost.scenes.Clear();
        EngineHost.scenes.Add(() => { });
        EngineHost.scenes.Add(Title);
        EngineHost.scenes.Add(Level);
    }

    /// <summary>
    /// The position is local to the parent, or a world position when parent is null.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    // Pooled objects wait far off screen until a spawner places them.
    static GameObject Parked(string name, params Type[] types) => Make(name, null, new Vector3(-1000 - 20 * _parked++, 0), types);

    // Adds T and sets its serialized fields, given as name, value pairs.
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        // Fields come as name, value pairs, so ("_duration", 3f) sets _duration to 3. Non-public
        // lookup reaches private serialized fields, and a misspelled name makes GetField return
        // null and SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        return c;
    }

    /// <summary>
    /// The text starts empty by default, so Screen leaves the label out until a script writes to
    /// it.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent, Vector3.zero, typeof(RectTransform)).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each effect carries an AudioSource, so a hurdle can take it as both its effect and its
    /// sound.
    /// </summary>
    static ParticleSystem Fx(string name, Transform parent = null) =>
        Make(name, parent, Vector3.zero, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();

    static void Title()
    {
        var canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
        // Title menus carry an Animator so Screen can report them in or out. Both menus start
        // active.
        menu Menu(string name) => Add<menu>(Make(name, canvas, Vector3.zero, typeof(RectTransform), typeof(Animator)));
        menu main = Menu("MainMenu"), stats = Menu("StatsMenu");
        // The stats labels sit under StatsMenu. NoAdsBtn sits under MainMenu, and
        // IAPManager.ProcessPurchase hides it through titleHUD.instance.
        Add<titleHUD>(Make("titleHUD", null, Vector3.zero, typeof(AudioSource)),
            "btnClickSound", new AudioClip(), "currentMenu", main,
            "overlay", Make("Overlay", canvas, Vector3.zero, typeof(RectTransform)).AddComponent<Image>(),
            "speed", Label("BestSpeed", stats.transform), "point", Label("BestPoints", stats.transform),
            "distance", Label("BestDistance", stats.transform), "dstry", Label("BestDestroyed", stats.transform),
            "totalPoints", Label("TotalPoints", stats.transform), "totalDistance", Label("TotalDistance", stats.transform),
            "totalDstry", Label("TotalDestroyed", stats.transform),
            "_sky", Make("Sky", null, Vector3.zero).AddComponent<SpriteRenderer>(),
            "NoAdsBtn", Make("NoAdsBtn", main.transform, Vector3.zero, typeof(RectTransform)),
            "stats", stats.GetComponent<Animator>());
        Make("IAPManager", null, Vector3.zero).AddComponent<IAPManager>();
    }

    static GameObject Platform(string tag)
    {
        var p = Parked("Platform", typeof(SpriteRenderer), typeof(BoxCollider2D));
        p.tag = tag;
        // The platform layer is the one the spawners' _rayCol masks hold.
        p.layer = platformLayer;
        // The platform is a 6 × 0.5 box, the size its BoxCollider2D takes from localScale in this
        // host.
        p.transform.localScale = new Vector3(6, 0.5f, 1);
        // A Dropable platform also has the trigger that lets the player drop through it.
        if (tag == "Dropable") p.AddComponent<BoxCollider2D>().isTrigger = true;
        // Each platform gets two blocks, at local x −1.5 and 1.5 and 0.75 above its centre.
        foreach (float x in new[] { -1.5f, 1.5f })
        {
            var b = Make("Block", p.transform, new Vector3(x, 0.75f), typeof(SpriteRenderer));
            b.layer = blockLayer;
            b.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            // The block's trigger collider lets colorBlock collect it when the player passes
            // through.
            b.AddComponent<BoxCollider2D>().isTrigger = true;
            b.AddComponent<colorBlock>();
        }
        Add<platformClr>(p, "_color", colours);
        return p;
    }

    /// <summary>
    /// Only the first platform gets the given tag, so Platforms(5, "Dropable") yields one Dropable
    /// and four Untagged. The default tag makes all of them plain.
    /// </summary>
    static GameObject[] Platforms(int count, string dropable = "Untagged") =>
        Enumerable.Range(0, count).Select(i => Platform(i == 0 ? dropable : "Untagged")).ToArray();

    static GameObject Pickup(string name, bool magnet)
    {
        var i = Parked(name, typeof(SpriteRenderer));
        // The item layer is included in the hurdles' ray mask.
        i.layer = itemLayer;
        // A trigger, so powerUp's OnTriggerEnter2D runs when the player overlaps it.
        i.AddComponent<CircleCollider2D>().isTrigger = true;
        // A magnet pickup lasts 8 seconds, and invincibility lasts 6.
        Add<powerUp>(i, "_magnet", magnet, "_duration", magnet ? 8f : 6f);
        return i;
    }

    static GameObject Hurdle(ParticleSystem fx, bool hint)
    {
        var h = Parked("Hurdle", typeof(SpriteRenderer));
        h.transform.localScale = new Vector3(0.5f, 1, 1);
        h.AddComponent<BoxCollider2D>().isTrigger = true;
        // The ray mask covers blocks and items (768). sp is a Hint sprite at local (0, 1.5), or
        // null when hint is false.
        Add<killTrigger>(h, "_destroyFX", fx, "_rayCol", (LayerMask)(1 << blockLayer | 1 << itemLayer),
            "_destroySFX", fx.GetComponent<AudioSource>(), "sp", hint ? Make("Hint", h.transform, new Vector3(0, 1.5f), typeof(SpriteRenderer)) : null);
        return h;
    }

    static void Level()
    {
        // This is reset so each load of the level parks objects from x = −1000 again.
        _parked = 0;
        var clip = new AudioClip();
        var cam = Make("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        // The MainCamera tag is what Camera.main looks for.
        cam.tag = "MainCamera";
        cam.AddComponent<camController>();

        // The spawners ride with the camera; the pools are made first, as the scene file lists them.
        var hurdleFx = Fx("HurdleFX");
        // The spawner rides the camera at local (0, −5, 10). Its pools hold four hurdles, the
        // first with a hint, plus five top, five middle and seven bottom platforms, of which only
        // the first middle one is Dropable.
        Add<spawner>(Make("spawner", cam.transform, new Vector3(0, -5, 10)),
            "_hrdls", new[] { Hurdle(hurdleFx, true), Hurdle(hurdleFx, false), Hurdle(hurdleFx, false), Hurdle(hurdleFx, false) },
            "_hrdlMinTime", 1f, "_hrdlMaxTime", 2f,
            "_items", new[] { Pickup("Invincibility", false), Pickup("Magnet", true) }, "_itemMinTime", 6f, "_itemMaxTime", 12f,
            "_prefsT", Platforms(5), "_prefsM", Platforms(5, "Dropable"), "_prefsB", Platforms(7),
            "_rateT", 0.5f, "_rateM", 0.5f, "_OffsetB", -3f, "_rayCol", (LayerMask)(1 << platformLayer),
            "_shockFX", Fx("ShockFX", cam.transform), "_dstryFX", Make("DestroyFX", null, Vector3.zero, typeof(ParticleSystem)));
        // itmSpawner gets its own two pickups, separate objects from the spawner's pair.
        Add<itmSpawner>(Make("itmSpawner", cam.transform, new Vector3(0, 0, 10)),
            "_Objs", new[] { Pickup("Invincibility", false), Pickup("Magnet", true) }, "_minTime", 4f, "_maxTime", 8f,
            "_offset", 2f, "_rayCol", (LayerMask)(1 << platformLayer));

        // The player starts at (0, −4.25), where the SpawnFX is placed too.
        var player = Make("Player", null, new Vector3(0, -4.25f),
            typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(TrailRenderer), typeof(AudioSource), typeof(AudioSource));
        player.tag = "Player";
        // _dsrptCol masks the block layer (256), and _paintFX has one PaintFX per colour, six in
        // all.
        Add<playerController>(player, "moveSpeed", 10, "_jumpHeight", 6f,
            "_addons", Make("Addons", player.transform, Vector3.zero),
            "_dashFX", Fx("DashFX", player.transform), "_invcFX", Fx("InvcFX", player.transform), "_dsrptFX", Fx("MagnetFX", player.transform),
            "_jumpAU", clip, "_thumpAU", clip,
            "_dashImg", Make("DashImg", player.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
            "_dsrptCol", (LayerMask)(1 << blockLayer),
            "_paintFX", colours.Select(c => Fx("PaintFX", player.transform)).ToArray());

        // The sun, its light, the weather effects and the backgrounds are camera children, so they
        // move with it.
        Add<sun>(Make("Sun", cam.transform, new Vector3(0, 0, 20), typeof(SpriteRenderer)),
            "_speed", 0.02f, "_sunLight", Make("SunLight", cam.transform, new Vector3(0, -5, 20), typeof(Light)).GetComponent<Light>(),
            "_rainCloud", Fx("RainCloud", cam.transform), "_rain", Fx("Rain", cam.transform),
            "_snowFall", Fx("SnowFall", cam.transform), "_storm", Fx("Storm", cam.transform),
            "_nightBG", Make("NightBG", cam.transform, new Vector3(0, 0, 30), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(),
            "_sky", Make("Sky", cam.transform, new Vector3(0, 0, 40), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());

        var canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        // Level menus start inactive, so Shown and Screen ignore them until a script activates
        // them.
        GameObject Menu(string name)
        {
            var m = Make(name, canvas.transform, Vector3.zero, typeof(RectTransform));
            m.SetActive(false);
            return m;
        }
        var title = Make("Title", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(CanvasGroup));
        var titleTxt = Label("TitleText", title.transform, "GO!");
        Add<rotateText>(titleTxt.gameObject, "_duration", 3f, "_angle", new Vector3(0, 0, 10));
        var speedTxt = Label("Speed", canvas.transform);
        Add<textFX>(speedTxt.gameObject, "_duration", 2f);
        var spawnFx = Fx("SpawnFX");
        spawnFx.transform.position = new Vector3(0, -4.25f);
        // Popup is the template for levelManager's text pool of five. Because it is inactive, it
        // stays off the screen line.
        var popup = Label("Popup", canvas.transform);
        Add<floatText>(popup.gameObject, "_duration", 1f, "_speed", 5f);
        popup.gameObject.SetActive(false);

        // levelManager gets two AudioSources and the canvas parts above. camController and
        // adManager reach it as levelManager.instance.
        Add<levelManager>(Make("levelManager", null, Vector3.zero, typeof(AudioSource), typeof(AudioSource)),
            "_cnvs", canvas.GetComponent<Canvas>(), "_titleCnvsGrp", title.GetComponent<CanvasGroup>(), "titleTxt", titleTxt,
            "pointsTxt", Label("Points", canvas.transform, "0"), "distTxt", Label("Distance", canvas.transform, "0"),
            "livesTxt", Label("Lives", canvas.transform), "_speedTxt", speedTxt,
            "_overlay", Make("Overlay", canvas.transform, Vector3.zero, typeof(RectTransform)).AddComponent<Image>(),
            "_adMenu", Menu("AdMenu"), "_pauseMenu", Menu("PauseMenu"), "_finishMenu", Menu("FinishMenu"),
            "_spawnFX", spawnFx, "_deathFX", Fx("DeathFX"), "_spawnSFX", clip, "_btnClickSFX", clip,
            "_poolTxt", popup, "_poolTxtParent", canvas.transform, "_pooledAmount", 5);
        Make("adManager", null, Vector3.zero).AddComponent<adManager>();
    }
}
