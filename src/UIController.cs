/*
 * Drives the game's canvases with LeanTween: cross-fading the gameplay and menu canvases, building
 * and shrinking the rows of knife icons, pulsing score, stage and weapon text, and running the
 * continue offer with its countdown. GenerateKnife fills two parallel rows, black under
 * knifePlaceUITransform and white under knifePlaceUITransformFilled, and DecreaseKnifeUI and
 * IncreaseKnifeUI then shrink or restore the white row from its end, with knifeFilledPlaces
 * tracking the icons still shown. OfferContinue leads into CountingDownContinue, whose saved tween
 * ids let CancelCountDown stop it. EndStage and the countdown's expiry hand control back to
 * GameplayController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;

public class UIController : MonoBehaviour
{
    public CanvasGroup gameplayCanvas;
    public CanvasGroup menuCanvas;
    public CanvasGroup persistentCanvas;   
    public CanvasGroup notificationCanvas;
    public GameObject notificationFader;
    public TextMeshProUGUI notificationTxt;
    public TextMeshProUGUI stageIdentifier;
    public TextMeshProUGUI scoreTxt;
    public TextMeshProUGUI masukPakEkoTxt;
    public TextMeshProUGUI senjataPakEko;
    public TextMeshProUGUI moneyTxt;
    public TextMeshProUGUI gemTxt;
    public TextMeshProUGUI expTxt;
    public Slider expSlider;
    public List<GameObject> knifePlaces;
    public List<GameObject> knifeFilledPlaces;
    public Image weaponImg;
    public Transform knifePlaceUITransform;
    public Transform knifePlaceUITransformFilled;
    public GameObject knifePrefab;
    public GameObject achievementUnlocked;
    public GameObject questContainerElement;
    public List<QuestElement> summonedQuestContainer;

    [Header("Continue")]
    public GameObject continueFader;
    public GameObject continueParent;
    public GameObject continueCancel;
    public Image continueFill;
    public TextMeshProUGUI continueFillCountdown;
    /// <summary>
    /// Tween uniqueIds saved by CountingDownContinue for the fill, the number text and the
    /// cancel-button pop, so CancelCountDown can stop each; -1 until a countdown has started.
    /// </summary>
    public int countDownIDGraphic = -1;
    public int countDownIDText = -1;
    public int countDownCancelContinue = -1;

    void Start()
    {
    }

    void Update()
    {

    }


    /// <summary>
    /// Builds knifeCount icons per row on the prefab's own sprite, black in the empty row and white
    /// in the filled row. Old icons are found through the parent transforms, not the lists.
    /// </summary>
    public void GenerateKnife(int knifeCount)
    {
        Debug.Log("Knife Generated");
        foreach (Transform itm in knifePlaceUITransform)
        {
            Destroy(itm.gameObject);
        }
        foreach (Transform itm in knifePlaceUITransformFilled)
        {
            Destroy(itm.gameObject);
        } 

        // Fresh lists are made, so both line up index for index with the icons just created.
        knifePlaces = new List<GameObject>();
        knifeFilledPlaces = new List<GameObject>();
        for (int i = 0; i < knifeCount; i++)
        {
            var ins = Instantiate(knifePrefab, knifePlaceUITransform);

            ins.GetComponent<Image>().color = Color.black;
            knifePlaces.Add(ins);
            ins = Instantiate(knifePrefab, knifePlaceUITransformFilled);

            ins.GetComponent<Image>().color = Color.white;
            knifeFilledPlaces.Add(ins);
        }
    }


    /// <summary>
    /// Clears through the parent transforms, so icons that DecreaseKnifeUI took off the list go
    /// too, then puts customKnifeSprite on both rows.
    /// </summary>
    public void GenerateKnife(int knifeCount, Sprite customKnifeSprite)
    {
        foreach (Transform item in knifePlaceUITransform)
        {
            Destroy(item.gameObject);
        }
        foreach (Transform item in knifePlaceUITransformFilled)
        {
            Destroy(item.gameObject);
        }

        knifePlaces = new List<GameObject>();
        knifeFilledPlaces = new List<GameObject>();
        for (int i = 0; i < knifeCount; i++)
        {
            var ins = Instantiate(knifePrefab, knifePlaceUITransform);
            ins.GetComponent<Image>().sprite = customKnifeSprite;
            ins.GetComponent<Image>().color = Color.black;
            knifePlaces.Add(ins);
            ins = Instantiate(knifePrefab, knifePlaceUITransformFilled);
            ins.GetComponent<Image>().sprite = customKnifeSprite;
            ins.GetComponent<Image>().color = Color.white;
            knifeFilledPlaces.Add(ins);
        }
    }


    public void DecreaseKnifeUI()
    {
        try
        {
            // Acts on the last white icon: any tween still running on it is cancelled with its
            // onComplete called, then it scales to zero over 0.15 s. The icon stays a child of the
            // filled row; only the list drops it. On an empty list the index is -1 and the
            // exception is only logged.
            LeanTween.cancel(knifeFilledPlaces[knifeFilledPlaces.Count - 1], true);
            LeanTween.scale(knifeFilledPlaces[knifeFilledPlaces.Count - 1], Vector3.zero, .15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => { });

            // Dropping it from the list makes the next call pick the icon before it.
            knifeFilledPlaces.RemoveAt(knifeFilledPlaces.Count - 1);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void IncreaseKnifeUI()
    {
        try
        {
            // Collects every child of the filled row, including icons already shrunk to zero, so
            // index knifeFilledPlaces.Count is the first icon that was shrunk off. Example: 5
            // icons, 2 thrown, list count 3; child 3 is added back and grows to full size. If no
            // icon is missing, the index is out of range and the exception is only logged.
            List<GameObject> placeHolderKnives = new List<GameObject>();
            foreach (Transform itm in knifePlaceUITransformFilled)
            {
                placeHolderKnives.Add(itm.gameObject);
            }
            knifeFilledPlaces.Add(placeHolderKnives[knifeFilledPlaces.Count]);
            LeanTween.scale(knifeFilledPlaces[knifeFilledPlaces.Count - 1], Vector3.one, .15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
            {
                knifeFilledPlaces[knifeFilledPlaces.Count - 1].transform.localScale = Vector3.one;
            });
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }


    public void StartGameUI()
    {
        // Both fades start from each canvas's current alpha and run 0.5 s, so a call during a fade
        // continues from where it is. Only alpha changes; interactable and raycast settings are
        // left as they are.
        LeanTween.value(gameplayCanvas.gameObject, gameplayCanvas.alpha, 1f, .5f).setOnUpdate((float f) => { gameplayCanvas.alpha = f; }).setEase(LeanTweenType.easeOutQuad);
        LeanTween.value(menuCanvas.gameObject, menuCanvas.alpha, 0, .5f).setOnUpdate((float f) => { menuCanvas.alpha = f; }).setEase(LeanTweenType.easeOutQuad);
    }

    public void EndGameUI()
    {
        // Knife icons are destroyed only once the gameplay canvas has faded out, so they stay
        // visible during the fade.
        LeanTween.value(gameplayCanvas.gameObject, gameplayCanvas.alpha, 0, .5f).setOnUpdate((float f) => { gameplayCanvas.alpha = f; }).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>
        {
            foreach (Transform itm in knifePlaceUITransform)
            {
                Destroy(itm.gameObject);
            }
            foreach (Transform itm in knifePlaceUITransformFilled)
            {
                Destroy(itm.gameObject);
            }
        }) ;
        LeanTween.value(menuCanvas.gameObject, menuCanvas.alpha, 1f, .5f).setOnUpdate((float f) => { menuCanvas.alpha = f; }).setEase(LeanTweenType.easeOutQuad);
    }

    public void EndStage()
    {
        // Pops the text in over 0.25 s, holds it for the length of its AudioSource clip, shrinks
        // it over 0.25 s, and only then starts the next stage, so the stage change waits the clip
        // length plus 0.5 s.
        masukPakEkoTxt.GetComponent<AudioSource>().Play();
        LeanTween.scale(masukPakEkoTxt.gameObject, Vector3.one, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            LeanTween.scale(masukPakEkoTxt.gameObject, Vector3.zero, .25f).setDelay(masukPakEkoTxt.GetComponent<AudioSource>().clip.length).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
                GameplayController.Instance.InitNextStage();
            });
        });
    }

    public void StartGame()
    {
        // Takes name and sprite from the first entry of
        // GameplayController.Instance.summonedKnives, which must already hold a SharpObject. The
        // text holds for the clip length plus 0.15 s after its 0.25 s pop-in.
        senjataPakEko.text = GameplayController.Instance.summonedKnives[0].GetComponent<SharpObject>().weaponName + " Pak Eko !";
        weaponImg.sprite = GameplayController.Instance.summonedKnives[0].GetComponent<SharpObject>().graphic.sprite;
        weaponImg.GetComponent<AudioSource>().Play();
        LeanTween.scale(senjataPakEko.gameObject, Vector3.one, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            LeanTween.scale(senjataPakEko.gameObject, Vector3.zero, .25f).setDelay(weaponImg.GetComponent<AudioSource>().clip.length + .15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            });
        });
    }

    public void PlaySenjataPakEko(string wName, AudioClip senjataClip)
    {
        // Here the caller supplies the clip, played on the text's own AudioSource, and the hold is
        // a fixed 1.5 s rather than the clip length.
        senjataPakEko.text = wName + " Pak Eko !";
        senjataPakEko.GetComponent<AudioSource>().clip = senjataClip;
        senjataPakEko.GetComponent<AudioSource>().Play();
        LeanTween.scale(senjataPakEko.gameObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            LeanTween.scale(senjataPakEko.gameObject, Vector3.zero, .25f).setDelay(1.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            });
        });
    }

    public void ModifyScore(int theScore)
    {
        // Cancelling with true runs the earlier pulse's onComplete, resetting the scale to one, so
        // rapid score changes always pulse from normal size.
        LeanTween.cancel(scoreTxt.gameObject, true);
        scoreTxt.text = theScore.ToString();
        LeanTween.scale(scoreTxt.gameObject, new Vector3(1.15f, 1.15f, 1.15f), .15f).setEase(LeanTweenType.punch).setOnComplete(()=> {
            scoreTxt.transform.localScale = Vector3.one;
        });
    }
    public void ModifyStage(int theStage)
    {
        LeanTween.cancel(stageIdentifier.gameObject, true);
        stageIdentifier.GetComponent<AudioSource>().Play();
        // Same pulse as ModifyScore plus a sound; for theStage 3 the label reads Stage 3.
        stageIdentifier.text = "Stage " + theStage.ToString();
        LeanTween.scale(stageIdentifier.gameObject, new Vector3(1.15f, 1.15f, 1.15f), .15f).setEase(LeanTweenType.punch).setOnComplete(() => {
            stageIdentifier.transform.localScale = Vector3.one;
        });
    }

    public void OfferContinue()
    {
        // The fader is activated before its alpha tween so the fade to 0.5 can show; the panel
        // scales in after the fade, and only then does the 10 s countdown begin.
        continueFader.SetActive(true);
        LeanTween.alpha(continueFader.GetComponent<RectTransform>(), .5f, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> {
            LeanTween.scale(continueParent            , Vector3.one, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> {
                CountingDownContinue(10f);
            });
        });
    }

    public void CountingDownContinue(float second)
    {
        // Three tweens run together: the fill drains from 1 to 0 over second seconds, the number
        // counts from 10 to 0 over the same time, and the cancel button pops in after a 1 s delay.
        // The number always starts at 10; OfferContinue passes 10, so it drops one per second.
        countDownIDGraphic   = LeanTween.value(1f , 0f, second).setOnUpdate((float f) =>
        {
            continueFill.fillAmount = f;
        }).setOnComplete(()=> {
            continueFill.fillAmount = 0f;
            // Running out closes the panel the same way as cancelling, then runs DoCancelContinue
            // once the panel has shrunk.
            CancelCountDown(GameplayController.Instance.DoCancelContinue);
        }).uniqueId;
        countDownIDText      = LeanTween.value(10f, 0f, second).setOnUpdate((float f) =>
        {
            // Format "0" rounds, so 9.6 shows as 10.
            continueFillCountdown.text = f.ToString("0");
        }).setOnComplete(() => {
            continueFillCountdown.text = "0";
        }).uniqueId;
        countDownCancelContinue = LeanTween.scale(continueCancel            , Vector3.one, .5f).setEase(LeanTweenType.easeOutQuad).setDelay(1f).setOnComplete(()=> {
            continueCancel.transform.localScale = Vector3.one;
        }).uniqueId;
    }

    public void CancelCountDown(Action AfterAction)
    {
        // All three countdown tweens are stopped by id first, so the fill's onComplete cannot
        // trigger another CancelCountDown later. AfterAction runs when the panel's 0.25 s shrink
        // completes.
        LeanTween.cancel(countDownIDGraphic);
        LeanTween.cancel(countDownIDText);
        LeanTween.cancel(countDownCancelContinue);
        continueCancel.transform.localScale = Vector3.zero;
        LeanTween.alpha(continueFader.GetComponent<RectTransform>(), 0f, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
            continueFader.SetActive(false);
        });
        LeanTween.scale(continueParent, Vector3.zero, .25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> {
            AfterAction();
        });
    }

    /// <summary>
    /// Shows the message and leaves the fader on until another call turns it off.
    /// </summary>
    public void Notificate(string message)
    {
        notificationFader.SetActive(true);
        notificationTxt.text = message;
    }
    public void Notificate(string message, float secondsTickOff)
    {
        notificationFader.SetActive(true);
        notificationTxt.text = message;

        // A value tween used only as a timer: after secondsTickOff seconds it hides the fader and
        // empties the text.
        LeanTween.value(0f, 1f, secondsTickOff).setOnComplete(()=> {
            notificationFader.SetActive(false);
            notificationTxt.text = string.Empty;
        });
    }
}
