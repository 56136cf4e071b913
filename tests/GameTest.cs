using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a fresh launch on a fresh device, through the example's scenes; a script error fails it.
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(output);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        typeof(gameManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ConsoliAds.Instance.rewardedVideoAvailable = true;
        Scenes.Register();
    }

    public void Dispose() => Assert.Empty(EngineHost.errors);

    // The blank scene first, so a test can set the device up before the scene wakes.
    protected static void Start(int scene, Action setup = null)
    {
        EngineHost.Boot(0, 1);
        setup?.Invoke();
        SceneManager.LoadScene(scene);
        EngineHost.Step();
    }

    protected static void Run(string line) => Commands.Run(line);
    protected static void Wait(float seconds) => Commands.Wait(seconds);
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static GameObject Obj(string name) => EngineHost.sceneObjects.First(o => o.name == name);
    protected static string Label(string name) => Obj(name).GetComponent<Text>().text;
    protected static playerController Player => levelManager.instance.plyr;
    protected static levelManager Level => levelManager.instance;

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    protected static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) EngineHost.Step();
    }

    // A pooled object brought out next to the player, as a spawner would.
    protected static GameObject Place(string name, float ahead = 1)
    {
        var o = EngineHost.sceneObjects.Where(g => g.name == name).OrderBy(g => g.activeSelf).First();
        o.transform.position = Player.transform.position + Vector3.right * ahead;
        o.SetActive(true);
        return o;
    }

    // Into the level with the run under way.
    protected static void Play()
    {
        Start(2);
        Wait(4);
    }
}
