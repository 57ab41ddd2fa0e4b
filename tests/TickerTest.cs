using System.Linq;
using UnityEngine;
using Xunit;

public class TickerTest : SceneTest
{
    [Fact]
    public void TickerScrollsARandomTextAndLoopsUntilStopped()
    {
        // The scene's start ran StartRunning: every text is shown and one scrolls.
        RunningText ticker = s.ticker;
        Assert.All(ticker.runningTexts, t => Assert.True(t.activeSelf));
        int firstRun = ticker.runningID;
        GameObject moving = ticker.runningTexts.Single(t => t.transform.localPosition.x < 4);
        float limit = -((RectTransform)moving.transform).sizeDelta.x / 6 * 7;
        float lowest = 4;
        RunUntil(() =>
        {
            lowest = System.Math.Min(lowest, moving.transform.localPosition.x);
            return ticker.runningID != firstRun;
        }, 9);
        // It reached -(7/6 of its width) in 8 s, went back to x=4, and the next run began.
        Assert.InRange(lowest, limit, limit + 2);
        Assert.InRange(Time.time, 7.9f, 8.2f);
        Assert.Equal(4f, moving.transform.localPosition.x);
        Engine.Run(1);
        Assert.Contains(ticker.runningTexts, t => t.transform.localPosition.x < 4);

        ticker.Stop();
        Engine.Run(1);
        Assert.All(ticker.runningTexts, t => Assert.False(t.activeSelf));
        Assert.All(ticker.runningTexts, t => Assert.Equal(4f, t.transform.localPosition.x));
    }
}
