// A small working replacement for the LeanTween tween library, written from the scripts' calls:
// the tweens, eases and cancels they use. LeanTween makes its own object on first use and
// advances every tween in its Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeOutBack,
    punch,
    pingPong
}

public class LTDescr
{
    public int uniqueId;
    internal GameObject owner;
    internal Func<Vector3> read;
    internal Action<Vector3> write;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal bool started, pingPong;
    internal LeanTweenType ease;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    // pingPong runs to and fro for ever and never completes.
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        pingPong = loopType == LeanTweenType.pingPong;
        return this;
    }

    // The stand-in has no time scale.
    public LTDescr setIgnoreTimeScale(bool ignore) => this;

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Moves on by dt; true once the end value is set.
    internal bool Advance(float dt)
    {
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0)
                return false;
            dt = -delay;
        }
        if (!started && read != null)
            from = read();
        started = true;
        passed += dt;
        float t = time <= 0 ? 1 : Math.Min(passed / time, 1);
        if (pingPong)
            t = 1 - Math.Abs(passed / time % 2 - 1);
        Vector3 value = from + (to - from) * Ease(t);
        write?.Invoke(value);
        onUpdate?.Invoke(value.x);
        return !pingPong && t >= 1;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeOutBack:
                return 1 + 2.70158f * (t - 1) * (t - 1) * (t - 1) + 1.70158f * (t - 1) * (t - 1);
            case LeanTweenType.punch:
                return (float)Math.Sin(Math.PI * t);
            default:
                return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;
    static int lastId;

    // A float tween uses x alone. read gives the start value when the tween starts, after its delay.
    static LTDescr Add(GameObject owner, Func<Vector3> read, Action<Vector3> write, Vector3 to, float time)
    {
        if (runner == null)
        {
            // The scene that ran the old tweens is gone.
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr { uniqueId = ++lastId, owner = owner, read = read, write = write, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(to, 0, 0), time);
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, () => go.transform.localPosition, v => go.transform.localPosition = v, to, time);

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, () => go.transform.localScale, v => go.transform.localScale = v, to, time);

    // The alpha of the object's SpriteRenderer.
    public static LTDescr alpha(GameObject go, float to, float time)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        return Add(go, () => new Vector3(sr.color.a, 0, 0), v => sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, v.x), new Vector3(to, 0, 0), time);
    }

    // The alpha of the object's Image.
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        Image img = rt.GetComponent<Image>();
        return Add(rt.gameObject, () => new Vector3(img.color.a, 0, 0), v => img.color = new Color(img.color.r, img.color.g, img.color.b, v.x), new Vector3(to, 0, 0), time);
    }

    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        LTDescr d = Add(go, null, null, new Vector3(to, 0, 0), time);
        d.from = new Vector3(from, 0, 0);
        return d;
    }

    // Removes the tween; with callOnComplete its completion handler runs at once. An unknown id,
    // such as -1, does nothing.
    public static void cancel(int uniqueId, bool callOnComplete = false)
    {
        Cancel(tweens.Where(d => d.uniqueId == uniqueId), callOnComplete);
    }

    // The same for every tween on the object, value tweens bound to it included.
    public static void cancel(GameObject go, bool callOnComplete = false)
    {
        Cancel(tweens.Where(d => ReferenceEquals(d.owner, go)), callOnComplete);
    }

    static void Cancel(IEnumerable<LTDescr> found, bool callOnComplete)
    {
        foreach (LTDescr d in found.ToList())
        {
            tweens.Remove(d);
            if (callOnComplete)
                d.onComplete?.Invoke();
        }
    }

    // A tween whose object is destroyed is dropped.
    void Update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (!tweens.Contains(d))
                continue;
            if (d.owner is GameObject go && go == null)
                tweens.Remove(d);
            else if (d.Advance(Time.deltaTime))
            {
                tweens.Remove(d);
                d.onComplete?.Invoke();
            }
        }
    }
}
