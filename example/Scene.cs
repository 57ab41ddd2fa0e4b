// The host's part: the scene that Unity would load, built by hand with the fields that the
// inspector would set. No scene file is written; art and sound are blank placeholders, sprites
// and clips with a name and, for clips, a length.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Keeps the built objects that Program drives and reads; the gameplay fields below point at the
/// same objects.
/// </summary>
public class Scene
{
    public GameplayController gameplay;
    public AdController ads;
    public PlayerController player;
    public UIController ui;
    public CharacterController character;
    public RunningText ticker;
    public GameObject knifePrefab;
    public GameObject targetPrefab;

    /// <summary>
    /// The parent is set before the position, so x and y always end up as offsets from the parent;
    /// with a null parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// RectTransform and T are appended, so every UI object gets a RectTransform as its transform;
    /// Make&lt;RectTransform&gt; adds it twice, but the GameObject constructor keeps one, and
    /// GetComponent then returns the transform itself.
    /// </summary>
    static T Make<T>(string name, Transform parent, params Type[] components)
    {
        List<Type> types = new List<Type>(components) { typeof(RectTransform), typeof(T) };
        return Make(name, parent, 0, 0, types.ToArray()).GetComponent<T>();
    }

    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip { name = name, length = length };

    /// <summary>
    /// The object must already carry an AudioSource from its component list; otherwise GetComponent
    /// gives null and setting clip throws. Voiced clips are 1 second long, against the 0.5-second
    /// default of Clip.
    /// </summary>
    static AudioSource Voice(Component c, string clip)
    {
        AudioSource source = c.GetComponent<AudioSource>();
        source.clip = Clip(clip, 1f);
        return source;
    }

    /// <summary>
    /// Zero scale is how a hidden element is marked: Program's Shown tests localScale.x &gt; 0.
    /// </summary>
    static T Hidden<T>(T c) where T : Component
    {
        c.transform.localScale = Vector3.zero;
        return c;
    }

    public static Scene Build()
    {
        Scene s = new Scene();
        GameObject main = new GameObject("Main");
        s.gameplay = main.AddComponent<GameplayController>();
        s.ads = main.AddComponent<AdController>();
        s.ads.IsTesting = true;
        s.player = main.AddComponent<PlayerController>();
        Transform prefabs = new GameObject("Prefabs").transform;
        // Templates under this inactive parent stay out of play; a copy made by Instantiate goes
        // under a new parent and keeps its own active flag, so copies are live.
        prefabs.gameObject.SetActive(false);

        // The UI.
        Transform canvas = new GameObject("Canvas").transform;
        UIController ui = s.ui = s.gameplay.uiController = canvas.gameObject.AddComponent<UIController>();
        ui.gameplayCanvas = Make<CanvasGroup>("Gameplay", canvas);
        // CanvasGroup starts at alpha 1, so the menu outranks the gameplay canvas and the screen
        // line opens with [menu].
        ui.gameplayCanvas.alpha = 0;
        ui.menuCanvas = Make<CanvasGroup>("Menu", canvas);
        Transform play = ui.gameplayCanvas.transform;
        ui.scoreTxt = Make<TextMeshProUGUI>("Score", play);
        ui.stageIdentifier = Make<TextMeshProUGUI>("Stage", play, typeof(AudioSource));
        Voice(ui.stageIdentifier, "stage");
        ui.masukPakEkoTxt = Hidden(Make<TextMeshProUGUI>("Stage clear", play, typeof(AudioSource)));
        ui.masukPakEkoTxt.text = "Masuk Pak Eko !";
        Voice(ui.masukPakEkoTxt, "masuk pak eko");
        ui.senjataPakEko = Hidden(Make<TextMeshProUGUI>("Weapon banner", play, typeof(AudioSource)));
        ui.weaponImg = Make<Image>("Weapon", play, typeof(AudioSource));
        Voice(ui.weaponImg, "weapon voice");
        ui.knifePlaceUITransform = Make<RectTransform>("Knife places", play).transform;
        ui.knifePlaceUITransformFilled = Make<RectTransform>("Knife places filled", play).transform;
        ui.knifePrefab = Make<Image>("Knife icon", prefabs).gameObject;
        ui.continueFader = Make<Image>("Continue fader", canvas).gameObject;
        // The fader is black at alpha 0 and inactive until the UI uses it.
        ui.continueFader.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        ui.continueFader.SetActive(false);
        // Only the parent is scaled to zero; Fill and Countdown keep their own scale and show once
        // Continue is scaled up, while Cancel is hidden separately.
        ui.continueParent = Hidden(Make<RectTransform>("Continue", canvas)).gameObject;
        ui.continueCancel = Hidden(Make<Image>("Cancel", ui.continueParent.transform)).gameObject;
        ui.continueFill = Make<Image>("Fill", ui.continueParent.transform);
        ui.continueFillCountdown = Make<TextMeshProUGUI>("Countdown", ui.continueParent.transform);
        ui.notificationFader = Make<RectTransform>("Notification", canvas).gameObject;
        // The screen line tests activeSelf here, not the scale as for the banners.
        ui.notificationFader.SetActive(false);
        ui.notificationTxt = Make<TextMeshProUGUI>("Notice", ui.notificationFader.transform);

        // The ticker on the menu.
        s.ticker = s.gameplay.runningText = ui.menuCanvas.gameObject.AddComponent<RunningText>();
        s.ticker.runningTexts = new List<GameObject>();
        // Two entries with widths 600 and 300; each starts inactive at local x 4 under the menu
        // canvas.
        foreach (int width in new[] { 600, 300 })
        {
            TextMeshProUGUI text = Make<TextMeshProUGUI>("Running text", ui.menuCanvas.transform);
            text.text = "Lempar pisau " + width;
            ((RectTransform)text.transform).sizeDelta = new Vector2(width, 50);
            text.transform.localPosition = new Vector3(4, 0, 0);
            text.gameObject.SetActive(false);
            s.ticker.runningTexts.Add(text.gameObject);
        }

        // The character, hidden off its spot until it arrives, with the clips' events.
        Transform spot = Make("Character spot", null, 0, -3).transform;
        // The spot is at world (0, -3), so the body starts at world (-3, -3), left of the spot and
        // at zero scale.
        GameObject body = Make("Character", spot, -3, 0, typeof(CharacterController), typeof(Animator), typeof(AudioSource));
        body.transform.localScale = Vector3.zero;
        CharacterController character = s.character = s.gameplay.character = body.GetComponent<CharacterController>();
        character.theAnimator = body.GetComponent<Animator>();
        character.theAnimator.state = "Idle";
        string[] swing = { "PlayGrunt", "Throw", "Reload" };
        // A trigger of one of these names queues its event names for the character's object; Swing
        // and BackSwing share one array, so either one grunts, throws and reloads.
        character.theAnimator.events = new Dictionary<string, string[]> { { "Arrive", new[] { "PlayStep" } }, { "Swing", swing }, { "BackSwing", swing } };
        character.clips = new List<AudioClip> { Clip("grunt"), Clip("step") };
        // The same hand transform is the gameplay's startPosition, so each new knife is made as a
        // child of the hand.
        character.hand = s.gameplay.startPosition = Make("Hand", body.transform, 0, 0.5f).transform;

        // The knife: scaled to zero so that Init scales it in.
        GameObject knife = s.knifePrefab = s.gameplay.knifePrefab = Make("Knife", prefabs, 0, 0, typeof(SharpObject), typeof(Rigidbody2D), typeof(Collider2D), typeof(AudioSource));
        knife.tag = "Sharp";
        knife.transform.localScale = Vector3.zero;
        SharpObject sharp = knife.GetComponent<SharpObject>();
        sharp.thisRB = knife.GetComponent<Rigidbody2D>();
        // With gravityScale at its default of 1 the knife would fall instead of flying straight.
        sharp.thisRB.gravityScale = 0;
        sharp.thisCollider = knife.GetComponent<Collider2D>();
        // The circle scales with the object, so while the knife's scale is zero its collider has
        // no size; at full scale it is 0.15 against the target's 1.
        sharp.thisCollider.radius = 0.15f;
        sharp.thisSource = knife.GetComponent<AudioSource>();
        sharp.clips = new List<AudioClip> { Clip("sheath"), Clip("shing"), Clip("swing"), Clip("stab"), Clip("collate") };
        sharp.scaler = Make("Scaler", knife.transform, 0, 0).transform;
        // RotateStaticly on the graphic spins only the picture, below the Scaler, not the knife's
        // body.
        sharp.graphic = Make("Graphic", sharp.scaler, 0, 0, typeof(SpriteRenderer), typeof(RotateStaticly)).GetComponent<SpriteRenderer>();
        sharp.graphic.sprite = new Sprite { name = "knife" };

        // The target: root, holder, then the wood with its effects and remnant pieces.
        s.targetPrefab = s.gameplay.targetPrefab = Make("Target", prefabs, 0, 0);
        // Instantiate keeps local values, so each copied target root sits at the spot's world
        // position (0, 2).
        s.gameplay.targetPosition = Make("Target spot", null, 0, 2).transform;
        Transform holder = Make("Holder", s.targetPrefab.transform, 0, 0).transform;
        // Wood is two levels below the prefab root, which is why GameplayController reaches the
        // root through the target's parent's parent.
        GameObject wood = Make("Wood", holder, 0, 0, typeof(WoodTarget), typeof(SpriteRenderer), typeof(Collider2D), typeof(AudioSource));
        wood.tag = "Target";
        WoodTarget target = wood.GetComponent<WoodTarget>();
        target.thisSr = wood.GetComponent<SpriteRenderer>();
        target.thisCollider = wood.GetComponent<Collider2D>();
        target.thisCollider.radius = 1;
        Voice(target, "crush");
        target.hitParticle = Make("Hit", wood.transform, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        target.crushParticle = Make("Crush", wood.transform, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        target.remnant = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            // Three pieces at local x -1, 0 and 1, inactive until used; Instantiate remaps the
            // list, so each copied target's remnant holds its own pieces.
            GameObject piece = Make("Piece", wood.transform, i - 1, 0, typeof(Rigidbody2D), typeof(SpriteRenderer));
            piece.SetActive(false);
            target.remnant.Add(piece);
        }
        return s;
    }
}
