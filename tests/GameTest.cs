/*
 * Xunit scenarios that play the game through its own inputs. Play starts a run and waits 0.6 s (36
 * frames) for the canvases to fade. Tap queues a click with Engine.Click and runs two frames: the
 * click is read in the first frame, and the animation event queued then fires ahead of Update in
 * the second. KnifeOnKnife chains two taps at a stopped target, so the second knife meets the
 * first and the continue offer appears. The facts build on these helpers and then step Engine.Run
 * to check score, stage change, continue and the return to the menu.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's jobs, played through the scene as a player plays them.
public class GameTest : SceneTest
{
    /// <summary>
    /// This is the SharpObject on the i-th entry of summonedKnives.
    /// </summary>
    SharpObject Knife(int i) => s.gameplay.summonedKnives[i].GetComponent<SharpObject>();

    /// <summary>
    /// The panel counts as shown only once its x scale is exactly 1, that is, once its grow has
    /// ended.
    /// </summary>
    bool PanelShown() => ui.continueParent.transform.localScale.x == 1;

    void Play()
    {
        s.gameplay.StartGame();
        Engine.Run(0.6f);
    }

    // A tap, then the frame in which the clip's Throw event throws.
    void Tap()
    {
        Engine.Click();
        Engine.Run(2 / 60f);
    }

    // Two throws at a still target: the second hits the first, and the offer comes up.
    void KnifeOnKnife()
    {
        Play();
        // With no spin the first knife stays where it stuck, right in the path of the second
        // throw.
        Target.rotateSpeed = 0;
        Tap();
        // One second lets the first knife stick and the next one appear before the second tap.
        Engine.Run(1);
        Tap();
        Assert.True(RunUntil(PanelShown));
    }

    [Fact]
    public void LaunchShowsTheMenuTheTickerAndLoadsAds()
    {
        Assert.Equal(1, ui.menuCanvas.alpha);
        Assert.Equal(0, ui.gameplayCanvas.alpha);
        Assert.Contains(s.ticker.runningTexts, t => t.transform.localPosition.x < 4);
        Assert.True(s.ads.BannerLoaded);
        Assert.True(AdField<InterstitialAd>("interstitial").IsLoaded());
    }

    [Fact]
    public void PlayStartsStageOne()
    {
        s.gameplay.StartGame();
        Assert.Equal(Vector3.zero, s.character.transform.localPosition);
        Assert.Equal("Stage 1", ui.stageIdentifier.text);
        Assert.True(ui.stageIdentifier.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Piso Pak Eko !", ui.senjataPakEko.text);
        Assert.Same(Knife(0).graphic.sprite, ui.weaponImg.sprite);
        Assert.True(ui.weaponImg.GetComponent<AudioSource>().isPlaying);
        Engine.Run(0.6f);
        Assert.Equal(1, ui.gameplayCanvas.alpha, 3);
        Assert.Equal(0, ui.menuCanvas.alpha, 3);
        Assert.Equal("0", ui.scoreTxt.text);
        Assert.Equal("step", s.character.GetComponent<AudioSource>().clip.name);
        // Stage one spins at a size between 1 and 1 + 1/15; the stage-two test later expects a
        // maximum of 1 + 2/15, which is 1/15 more per stage.
        Assert.InRange(System.Math.Abs(Target.rotateSpeed), 1, 1 + 1 / 15f);
        Assert.Equal(5, ui.knifeFilledPlaces.Count);
        Assert.Equal(5, ui.knifePlaceUITransform.childCount);
        Assert.Same(s.gameplay.startPosition, Knife(0).transform.parent);
        Assert.Equal(Vector3.one, Knife(0).transform.localScale);
    }

    [Fact]
    public void TapThrowsTheKnifeAtTheTarget()
    {
        Play();
        // Before the throw the hand points straight up, at 90 degrees, toward the target.
        Assert.Equal(90, s.character.hand.rotation.angle, 3);
        Tap();
        SharpObject thrown = Knife(0);
        Assert.Contains(s.character.theAnimator.state, new[] { "Swing", "BackSwing" });
        Assert.Equal("grunt", s.character.GetComponent<AudioSource>().clip.name);
        Assert.Null(thrown.transform.parent);
        Assert.Equal(0, thrown.thisRB.velocity.x, 3);
        Assert.Equal(15, thrown.thisRB.velocity.y, 3);
        // One of the five filled icons is taken for the thrown knife.
        Assert.Equal(4, ui.knifeFilledPlaces.Count);
        Assert.True(s.character.throwablee);
        Engine.Run(0.2f);
        // The fifth filled place, at index 4, shrinks to zero, while the next knife appears at
        // full size under startPosition.
        Assert.Equal(Vector3.zero, ui.knifePlaceUITransformFilled.GetChild(4).localScale);
        Assert.Equal(Vector3.one, Knife(1).transform.localScale);
        Assert.Same(s.gameplay.startPosition, Knife(1).transform.parent);
    }

    [Fact]
    public void KnifeStabsScoresAndTurnsWithTheTarget()
    {
        Play();
        Tap();
        SharpObject knife = Knife(0);
        Assert.True(RunUntil(() => s.gameplay.score == 1));
        Assert.Same(Target.transform, knife.transform.parent);
        Assert.Equal("Stabbed", knife.tag);
        Assert.True(knife.thisRB.isKinematic);
        Assert.Equal("stab", knife.thisSource.clip.name);
        Assert.Equal("1", ui.scoreTxt.text);
        Assert.Equal(4, Target.HP);
        Assert.True(Target.hitParticle.isPlaying);
        // One more frame starts the flash and the score pop, and shakes the target off its rest
        // position.
        Engine.Run(1 / 60f);
        Assert.True(Target.thisSr.material.GetFloat("_FlashAmount") > 0);
        Assert.True(ui.scoreTxt.transform.localScale.x > 1);
        Assert.NotEqual(Vector3.zero, Target.transform.localPosition);
        Vector3 before = knife.transform.position;
        // The knife's distance from the target's centre is kept: after 0.5 s its position has
        // changed but that distance matches to 3 places, so it turns with the target as one piece.
        float radius = (before - Target.transform.position).magnitude;
        Engine.Run(0.5f);
        Assert.Equal(0, Target.thisSr.material.GetFloat("_FlashAmount"));
        Assert.Equal(Vector3.zero, Target.transform.localPosition);
        Assert.NotEqual(before, knife.transform.position);
        Assert.Equal(radius, (knife.transform.position - Target.transform.position).magnitude, 3);
    }

    [Fact]
    public void LastStabBreaksTheTargetIntoTheNextStage()
    {
        Play();
        WoodTarget target = Target;
        // With a steady spin, each stab turns away before the next knife arrives 0.4 s later.
        target.rotateSpeed = 1;
        for (int i = 0; i < 5; i++)
        {
            Tap();
            Engine.Run(0.4f);
        }
        // The target had 4 HP left after one stab in the earlier test, so the fifth stab here
        // breaks it.
        Assert.Equal(5, s.gameplay.score);
        Assert.True(target.crushParticle.isPlaying);
        Assert.False(target.thisCollider.enabled);
        Assert.All(target.remnant, r => Assert.True(r.activeSelf && r.transform.parent == null));
        Assert.Equal(5, target.attachedKnives.Count);
        Assert.All(target.attachedKnives, k => Assert.True(k.transform.parent == null && !k.GetComponent<Collider2D>().enabled));
        Assert.False(s.character.targetAcquired);
        Assert.True(ui.masukPakEkoTxt.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.3f);
        // The new knife is still transparent 1.3 s after the break.
        Assert.Equal(0, Knife(0).graphic.color.a);
        Assert.True(RunUntil(() => ui.stageIdentifier.text == "Stage 2"));
        Engine.Run(0.5f);
        Assert.True(target == null);
        Assert.All(target.remnant, r => Assert.True(r == null));
        Assert.True(Target != null && Target != target);
        // The stage-two target's spin limit is 1 + 2/15, about 1.133.
        Assert.Equal(1 + 2 / 15f, Target.maxRotSpeed, 3);
        Assert.Equal(5, ui.knifeFilledPlaces.Count);
        Assert.Single(s.gameplay.summonedKnives);
    }

    [Fact]
    public void KnifeOnKnifeEndsTheRunWithAContinueOffer()
    {
        KnifeOnKnife();
        SharpObject knocked = Knife(1);
        Assert.False(s.gameplay.isStarted);
        // Only the first knife scored; the second was knocked off.
        Assert.Equal(1, s.gameplay.score);
        Assert.False(knocked.thisCollider.enabled);
        Assert.Equal("collate", knocked.thisSource.clip.name);
        Assert.Equal(0, knocked.graphic.color.a);
        Assert.Equal(0.5f, ui.continueFader.GetComponent<Image>().color.a, 3);
        Assert.Equal(Vector3.zero, ui.continueCancel.transform.localScale);
        // After 2 s the countdown reads 8 and the fill reads 0.8, which fits a 10 s count: 10 - 2
        // = 8 and 8 / 10 = 0.8.
        Engine.Run(2);
        Assert.Equal("8", ui.continueFillCountdown.text);
        Assert.Equal(0.8f, ui.continueFill.fillAmount, 1);
        Assert.Equal(Vector3.one, ui.continueCancel.transform.localScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GivingUpReturnsToTheMenu(bool cancel)
    {
        KnifeOnKnife();
        InterstitialAd interstitial = AdField<InterstitialAd>("interstitial");
        WoodTarget target = Target;
        List<GameObject> knives = s.gameplay.summonedKnives.ToList();
        // Giving up is tried both ways: by cancelling at once, or by letting the 10 s countdown
        // run out; one more second lets the menu return.
        if (cancel)
            s.gameplay.CancelContinue();
        else
            Engine.Run(10);
        Engine.Run(1);
        Assert.Equal(Vector3.zero, ui.continueParent.transform.localScale);
        Assert.False(ui.continueFader.activeSelf);
        Assert.Equal(Vector3.zero, s.character.transform.localScale);
        Assert.Equal(-3, s.character.transform.localPosition.x, 3);
        Assert.Equal(1, ui.menuCanvas.alpha, 3);
        Assert.Equal(0, ui.gameplayCanvas.alpha, 3);
        Assert.Equal(0, ui.knifePlaceUITransformFilled.childCount);
        Assert.True(target == null);
        Assert.All(knives, k => Assert.True(k == null));
        // The interstitial was shown.
        Assert.False(interstitial.IsLoaded());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ContinueBringsTheKnifeBack(bool purchased)
    {
        // The run is played once without and once with the rewarded purchase, and both paths must
        // bring the knife back.
        s.player.SavedData.hasPurchasedRewarded = purchased;
        KnifeOnKnife();
        // Knife(1) is the knocked knife and Knife(2) the one waiting in hand; after Continue the
        // waiting knife is destroyed, and the knocked one returns to startPosition, opaque and
        // ready to throw.
        SharpObject knocked = Knife(1), waiting = Knife(2);
        s.gameplay.Continue();
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, ui.continueParent.transform.localScale);
        Assert.True(waiting == null);
        Assert.Same(s.gameplay.startPosition, knocked.transform.parent);
        Assert.Equal(1, knocked.graphic.color.a);
        Assert.Equal(4, ui.knifeFilledPlaces.Count);
        Assert.Equal(Vector3.one, ui.knifeFilledPlaces[3].transform.localScale);
        Assert.True(s.gameplay.isStarted);
        Tap();
        Assert.Null(knocked.transform.parent);
    }

    [Fact]
    public void FailedAdLoadGivesUp()
    {
        s.ads.IsTesting = false;
        // A single empty unit id with testing off makes the rewarded load fail, so Continue ends
        // the run, returns to the menu within 1 s and removes the target.
        s.ads.rewardedAdIds = new List<string> { "" };
        KnifeOnKnife();
        s.gameplay.Continue();
        Engine.Run(1);
        Assert.False(s.gameplay.isStarted);
        Assert.Equal(1, ui.menuCanvas.alpha, 3);
        Assert.True(s.gameplay.currentTarget == null);
    }
}
