/*
 * Update turns a click into the character's throw animation, and that animation's event calls
 * ThrowKnife; the remaining public methods are the entry points for score, knife count, stage end
 * and the continue offer. A run starts with StartGame, each stage with InitNextStage, and each
 * knife with PrepareNextKnife, which aims the new knife at currentTarget and so must follow the
 * stage setup. currentKnife is the knife at the hand and thrownKnife the last one thrown, a pair
 * that DoContinue uses to put the thrown knife back. isStarted gates throwing: the end of each
 * stage's setup sets it and BackToMenu clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's loop: starts a run, builds each stage's target and knives, counts the score and the
/// knives left, and ends or continues the run after a knife hits a stuck knife.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController Instance { get; set; }

    public UIController uiController;
    public CharacterController character;
    public RunningText runningText;
    // Where knives appear, at the hand.
    public Transform startPosition;
    public GameObject knifePrefab;
    public GameObject targetPrefab;
    public Transform targetPosition;

    public bool isStarted;
    public int currentLevel;
    public int score;
    public int availableKnife;
    /// <summary>
    /// Every knife made in the current stage, so that BackToMenu can destroy them; InitNextStage
    /// replaces it with a fresh list each stage.
    /// </summary>
    public List<GameObject> summonedKnives;
    public WoodTarget currentTarget;
    public SharpObject currentKnife;
    public SharpObject thrownKnife;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        runningText.StartRunning();
        AdController.Instance.RequestBanner();
        AdController.Instance.RequestIntersitial();
    }

    void Update()
    {
        // The clip's Throw event then calls ThrowKnife.
        if (Input.GetMouseButtonDown(0) && isStarted && availableKnife > 0 && character.throwablee)
        {
            character.AnimateThrow();
        }
    }

    public void StartGame()
    {
        score = 0;
        currentLevel = 0;
        uiController.ModifyScore(0);
        uiController.StartGameUI();
        character.Arrive();
        InitNextStage();
        uiController.StartGame();
    }

    public void InitNextStage()
    {
        currentLevel++;
        uiController.ModifyStage(currentLevel);
        currentTarget = Instantiate(targetPrefab, targetPosition).GetComponentInChildren<WoodTarget>();
        character.AddTarget(currentTarget.transform);
        // The knife count comes from the target, so a target with HP 5 gives five knives and five
        // icons.
        availableKnife = currentTarget.HP;
        uiController.GenerateKnife(availableKnife);
        summonedKnives = new List<GameObject>();
        // PrepareNextKnife reads currentTarget and summonedKnives, so it must run after both are
        // set above.
        PrepareNextKnife();
        isStarted = true;
    }

    public void PrepareNextKnife()
    {
        if (availableKnife <= 0)
            return;
        GameObject knife = Instantiate(knifePrefab, startPosition);
        summonedKnives.Add(knife);
        currentKnife = knife.GetComponent<SharpObject>();
        currentKnife.CalibrateTarget(currentTarget.transform);
        currentKnife.Init();
    }

    public void ThrowKnife()
    {
        // Kept apart from currentKnife, which PrepareNextKnife may replace after the throw;
        // DoContinue needs this reference to restore the thrown knife.
        thrownKnife = currentKnife;
        thrownKnife.TryThrow();
    }

    public void DecreaseAvailableKnife()
    {
        availableKnife--;
        uiController.DecreaseKnifeUI();
    }

    public void IncreaseScore(int amount)
    {
        score += amount;
        uiController.ModifyScore(score);
    }

    public void Explode()
    {
        currentTarget.Destroyed();
        character.DeTarget();
        uiController.EndStage();
    }

    public void OfferContinue()
    {
        uiController.OfferContinue();
    }

    public void Continue()
    {
        // Both handlers are set before the request so that they are in place whenever the ad
        // reports back; on success the countdown is cancelled with DoContinue as the action to
        // run, and on failure the continue is cancelled as if the player had declined.
        AdController.Instance.AfterRewardedMethod = () => uiController.CancelCountDown(DoContinue);
        AdController.Instance.AfterRewardedFailMethod = CancelContinue;
        AdController.Instance.RequestGlobal(erewardedAdIds.rewardedRevive, true);
    }

    public void CancelContinue()
    {
        uiController.CancelCountDown(DoCancelContinue);
    }

    public void DoContinue()
    {
        // The knife put away no longer collides, so that it cannot knock the restored one.
        if (currentKnife != thrownKnife)
        {
            currentKnife.thisCollider.enabled = false;
            currentKnife.CancelActive();
        }
        thrownKnife.Restore();
        currentKnife = thrownKnife;
        // Gives back one knife and one icon, so with 0 left the restored knife makes 1 and can be
        // thrown again.
        availableKnife++;
        uiController.IncreaseKnifeUI();
        isStarted = true;
    }

    public void DoCancelContinue()
    {
        BackToMenu();
        // The interstitial's opening calls BackToMenu again, which then finds nothing to remove.
        AdController.Instance.ShowIntersitial();
    }

    public void BackToMenu()
    {
        isStarted = false;
        character.EndGame();
        uiController.EndGameUI();
        foreach (GameObject knife in summonedKnives)
            Destroy(knife);
        // Destroy acts only at the end of the frame, so the list is emptied here instead of still
        // holding the doomed knives.
        summonedKnives.Clear();
        if (currentTarget != null)
            Destroy(currentTarget.transform.parent.parent.gameObject);
        currentTarget = null;
    }
}
