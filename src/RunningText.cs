/*
 * Scrolls one randomly picked banner text leftward over 8 seconds, then resets it and, while
 * startLoop is set, picks another. StartRunning shows all texts and starts the loop, and Stop ends
 * it and hides them.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RunningText : MonoBehaviour
{
    public List<GameObject> runningTexts;
    public bool startLoop;
    public int runningID = -1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void DoRunning()
    {
        int RandomNumb = Random.Range(0, runningTexts.Count);

        // Moves the text until its width plus a sixth has passed the origin; a 600-wide text ends
        // at x = -700.
        float limit = (runningTexts[RandomNumb].GetComponent<RectTransform>().sizeDelta.x / 6 * 7) * -1;
        runningID = LeanTween.moveLocalX(runningTexts[RandomNumb], limit, 8).setOnComplete(() =>
        {
            runningTexts[RandomNumb].transform.localPosition = new Vector3(4,0,0);
            if(startLoop)
            {
                DoRunning();
            }
        }).uniqueId;
    }

    public void StartRunning()
    {
        foreach (GameObject go in runningTexts)
            go.SetActive(true);

        startLoop = true;
        DoRunning();
    }

    public void Stop()
    {
        // startLoop is cleared before cancelling because the cancel runs the completion callback;
        // that resets the text but then doesn't start another run.
        startLoop = false;
        LeanTween.cancel(runningID, true);
        foreach (GameObject go in runningTexts)
            go.SetActive(false);
    }
}
