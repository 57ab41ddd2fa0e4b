using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in holds one static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh scene that has run its first frame.
public abstract class SceneTest
{
    protected Scene s;
    protected UIController ui;

    protected SceneTest()
    {
        Engine.Clear();
        s = Scene.Build();
        ui = s.ui;
        Engine.Run(0.1f);
    }

    protected WoodTarget Target => s.gameplay.currentTarget;

    // Runs frame by frame until the condition holds, for at most the given seconds.
    protected static bool RunUntil(Func<bool> condition, float seconds = 2)
    {
        for (float t = 0; t < seconds && !condition(); t += Time.deltaTime)
            Engine.Run(Time.deltaTime);
        return condition();
    }

    // A private field of the ad controller, such as the loaded interstitial.
    protected T AdField<T>(string name) => (T)typeof(AdController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s.ads);
}
