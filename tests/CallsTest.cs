/*
 * Xunit facts that call single public methods of the ad, UI, knife, target and character scripts
 * directly, then step the stub engine with Engine.Run so that delays and tweens play out before
 * the asserts. CountAdResults swaps the rewarded-ad callbacks for counters, so the reward and fail
 * paths can be counted. Time asserts rest on Engine.Run's frame of 1/60 s: for example Run(1.4f)
 * is round(84) frames and a further Run(0.2f) is 12 frames.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The callable jobs, called on the scene's objects.
public class CallsTest : SceneTest
{
    /// <summary>
    /// Xunit builds a new instance for each test, so both counts start at zero in every fact.
    /// </summary>
    int rewarded, failed;

    void CountAdResults()
    {
        // These replace whatever callbacks the scene set, so every later run of the reward or fail
        // action shows up in the counts.
        s.ads.AfterRewardedMethod = () => rewarded++;
        s.ads.AfterRewardedFailMethod = () => failed++;
    }

    [Fact]
    public void AdsCloseAndLoadNothingWithoutUnitIds()
    {
        s.ads.CloseBannerAd();
        s.ads.CloseIntersitial();
        Assert.True(AdField<BannerView>("bannerView").destroyed);
        Assert.True(AdField<InterstitialAd>("interstitial").destroyed);
        // With IsTesting off the requests leave the test path; BannerLoaded staying false is the
        // proof that nothing loaded.
        s.ads.IsTesting = false;
        s.ads.RequestBanner();
        s.ads.RequestIntersitial();
        Assert.False(s.ads.BannerLoaded);
        // No interstitial is loaded, so showing one does nothing.
        s.gameplay.StartGame();
        s.ads.ShowIntersitial();
        // The game is still started, so ShowIntersitial did not break into it.
        Assert.True(s.gameplay.isStarted);
    }

    [Fact]
    public void RewardedAdRunsTheRewardOnce()
    {
        CountAdResults();
        s.ads.RequestGlobal(erewardedAdIds.rewardedRevive, true);
        // The rewarded handler is called directly with a null sender, and the count is read only
        // after two seconds of frames, so a deferred reward also counts.
        s.ads.HandleRewardBasedVideoRewardedG(null, new Reward());
        Engine.Run(2);
        Assert.Equal(1, rewarded);
        Assert.Equal(0, failed);
        // Requested without playing at once, it plays when shown.
        s.ads.AfterRewardedMethod = () => rewarded++;
        // RequestGlobal without arguments loads the ad but does not run the reward: the count
        // stays 1 until ShowGlobal raises it to 2.
        s.ads.RequestGlobal();
        Assert.True(s.ads.GlobalLoaded);
        Assert.Equal(1, rewarded);
        s.ads.ShowGlobal();
        Assert.Equal(2, rewarded);
    }

    [Fact]
    public void ClosedWithoutRewardOrFailedLoadRunsTheFailAction()
    {
        CountAdResults();
        s.ads.HandleRewardBasedVideoClosedG(null, EventArgs.Empty);
        // Run(1.4f) is 84 frames, which is too soon; 12 more frames bring the fail action, so it
        // comes between 1.4 s and 1.6 s after the close.
        Engine.Run(1.4f);
        Assert.Equal(0, failed);
        Engine.Run(0.2f);
        Assert.Equal(1, failed);
        s.ads.IsTesting = false;
        // No frames run between the request and the assert, so with IsTesting off a failed load
        // calls the fail action at once.
        s.ads.RequestGlobal(true);
        Assert.Equal(2, failed);
        Assert.Equal(0, rewarded);
    }

    [Fact]
    public void PurchasesSkipTheAds()
    {
        // With both purchase flags set, the banner stays unloaded, the interstitial object is
        // neither replaced nor used up by showing, and a rewarded request runs the reward without
        // loading any ad.
        s.player.SavedData.hasPurchased = true;
        s.player.SavedData.hasPurchasedRewarded = true;
        s.ads.BannerLoaded = false;
        InterstitialAd loaded = AdField<InterstitialAd>("interstitial");
        s.ads.RequestBanner();
        s.ads.RequestIntersitial();
        s.ads.ShowIntersitial();
        Assert.False(s.ads.BannerLoaded);
        Assert.Same(loaded, AdField<InterstitialAd>("interstitial"));
        Assert.True(loaded.IsLoaded());
        CountAdResults();
        s.ads.RequestGlobal(erewardedAdIds.rewardedRevive);
        Assert.Equal(1, rewarded);
        Assert.False(s.ads.GlobalLoaded);
    }

    [Fact]
    public void UiCalls()
    {
        Sprite sprite = new Sprite();
        ui.GenerateKnife(3, sprite);
        Assert.Equal(3, ui.knifePlaceUITransformFilled.childCount);
        Assert.All(ui.knifeFilledPlaces, k => Assert.Same(sprite, k.GetComponent<Image>().sprite));
        // A place that has no knife is drawn black.
        Assert.Equal(Color.black, ui.knifePlaces[0].GetComponent<Image>().color);

        AudioClip clip = new AudioClip();
        ui.PlaySenjataPakEko("Golok", clip);
        AudioSource voice = ui.senjataPakEko.GetComponent<AudioSource>();
        Assert.Equal("Golok Pak Eko !", ui.senjataPakEko.text);
        Assert.True(voice.isPlaying && voice.clip == clip);
        // After 0.6 s the label has grown to full size; two seconds later it has shrunk back to
        // zero.
        Engine.Run(0.6f);
        Assert.Equal(Vector3.one, ui.senjataPakEko.transform.localScale);
        Engine.Run(2);
        Assert.Equal(Vector3.zero, ui.senjataPakEko.transform.localScale);

        // With no duration the notice still shows after 3 s; with a duration of 1 it is hidden and
        // its text cleared within 1.1 s.
        ui.Notificate("sticky");
        Engine.Run(3);
        Assert.True(ui.notificationFader.activeSelf);
        ui.Notificate("timed", 1);
        Assert.Equal("timed", ui.notificationTxt.text);
        Engine.Run(1.1f);
        Assert.False(ui.notificationFader.activeSelf);
        Assert.Equal("", ui.notificationTxt.text);

        // A full row and an empty row log instead of throwing.
        ui.IncreaseKnifeUI();
        // The row holds three, so the extra increase leaves the count at 3, and the fourth of four
        // decreases finds it empty.
        Assert.Equal(3, ui.knifeFilledPlaces.Count);
        for (int i = 0; i < 4; i++)
            ui.DecreaseKnifeUI();
        Assert.Empty(ui.knifeFilledPlaces);
        // The icons taken off the list go with the old row too.
        ui.GenerateKnife(3, sprite);
        // The 0.1 s lets the old icons' destruction finish, so only the three new children remain.
        Engine.Run(0.1f);
        Assert.Equal(3, ui.knifePlaceUITransformFilled.childCount);
    }

    [Fact]
    public void KnifeCalls()
    {
        s.gameplay.StartGame();
        SharpObject knife = s.gameplay.currentKnife;
        Assert.Equal("shing", knife.thisSource.clip.name);
        // Right after StartGame, Throw returns false, yet TryThrow launches the knife straight up
        // at 15 units per second.
        Assert.False(knife.Throw());
        knife.TryThrow();
        Assert.Equal(15, knife.thisRB.velocity.y, 3);
        Assert.Equal("swing", knife.thisSource.clip.name);

        SharpObject appearing = UnityEngine.Object.Instantiate(s.knifePrefab, s.gameplay.startPosition).GetComponent<SharpObject>();
        // Init with a position starts the knife transparent and 0.15 short of x 1, at 0.85; within
        // 0.2 s it reaches x 1 at full scale, opaque and throwable.
        appearing.Init(new Vector3(1, 1, 0));
        Assert.Equal(0, appearing.graphic.color.a);
        Assert.Equal(0.85f, appearing.transform.position.x, 3);
        Engine.Run(0.2f);
        Assert.Equal(1, appearing.transform.position.x, 3);
        Assert.Equal(Vector3.one, appearing.transform.localScale);
        Assert.Equal(1, appearing.graphic.color.a);
        Assert.True(appearing.throwable);
        appearing.Init(new Sprite(), new Vector3(1, 1, 0));
        Engine.Run(0.2f);
        Assert.Equal(1, appearing.graphic.color.a);

        Sprite sprite = new Sprite();
        appearing.Init(sprite);
        Assert.Same(sprite, appearing.graphic.sprite);
        appearing.CancelActive();
        Engine.Run(0.2f);
        Assert.True(appearing == null);

        // One StabThrough call leaves the score at 2.
        knife.StabThrough();
        Assert.Equal(2, s.gameplay.score);
    }

    [Fact]
    public void GradualSpinPingPongs()
    {
        WoodTarget prefab = s.targetPrefab.GetComponentInChildren<WoodTarget>();
        // With gradual change over timeTook 1, the spin sign flips about every second: sample 2 is
        // 3 frames in, sample 62 is 63 frames (about 1.05 s) and sample 122 is 123 frames (about
        // 2.05 s), which gives positive, negative and positive.
        prefab.gradualSpinChange = true;
        prefab.timeTook = 1;
        s.gameplay.StartGame();
        List<float> speeds = new List<float>();
        for (int i = 0; i < 125; i++)
        {
            Engine.Run(1 / 60f);
            speeds.Add(Target.rotateSpeed);
        }
        Assert.InRange(speeds[2], 1.1f, 1.75f);
        Assert.InRange(speeds[62], -1.75f, -1.1f);
        Assert.InRange(speeds[122], 1.1f, 1.75f);
        // Once the target is destroyed, its spin no longer changes.
        WoodTarget destroyed = Target;
        s.gameplay.BackToMenu();
        Engine.Run(0.1f);
        float last = destroyed.rotateSpeed;
        Engine.Run(0.2f);
        Assert.Equal(last, destroyed.rotateSpeed);
    }

    [Fact]
    public void AnimatedTargetStopsItsAnimatorWhenItBreaks()
    {
        WoodTarget prefab = s.targetPrefab.GetComponentInChildren<WoodTarget>();
        prefab.tg = targetGeometry.animated;
        prefab.HP = 1;
        // HP 1 lets a single knife break the target, and the Animator on the prefab root ends up
        // two parents above the WoodTarget.
        s.targetPrefab.AddComponent<Animator>();
        s.gameplay.StartGame();
        Engine.Run(0.6f);
        Animator animator = Target.transform.parent.parent.GetComponent<Animator>();
        Assert.True(animator.enabled);
        Engine.Click();
        Engine.Run(0.5f);
        Assert.False(animator.enabled);
    }

    [Fact]
    public void CharacterCalls()
    {
        CharacterController c = s.character;
        c.Arrive();
        Engine.Run(0.1f);
        Assert.Equal(Vector3.zero, c.transform.localPosition);
        Assert.Equal(Vector3.one, c.transform.localScale);
        Assert.Equal("step", c.GetComponent<AudioSource>().clip.name);

        Transform aim = new GameObject("Aim").transform;
        aim.position = new Vector3(-1, -1.5f, 0);
        // The hand turns to 135 degrees to face the aim point; DeTarget turns it back to 0 and
        // sets the animator to Idle.
        c.AddTarget(aim);
        Engine.Run(0.1f);
        Assert.Equal(135, c.hand.rotation.angle, 2);
        c.DeTarget();
        Engine.Run(0.1f);
        Assert.Equal(0, c.hand.rotation.angle);
        Assert.Equal("Idle", c.theAnimator.state);

        // Within 0.4 s EndGame moves the character to x -3 and shrinks it to nothing.
        c.EndGame();
        Engine.Run(0.4f);
        Assert.Equal(-3, c.transform.localPosition.x, 3);
        Assert.Equal(Vector3.zero, c.transform.localScale);

        // From Idle a throw is always a Swing; after one, Swing or BackSwing.
        HashSet<string> fromIdle = new HashSet<string>(), after = new HashSet<string>();
        // Forty rounds give the random pick after a Swing room to produce both states.
        for (int i = 0; i < 40; i++)
        {
            c.ReIdle();
            c.AnimateThrow();
            fromIdle.Add(c.theAnimator.state);
            c.AnimateThrow();
            after.Add(c.theAnimator.state);
        }
        Assert.Equal(new[] { "Swing" }, fromIdle);
        Assert.Equal(2, after.Count);
        Assert.False(c.throwablee);
    }
}
