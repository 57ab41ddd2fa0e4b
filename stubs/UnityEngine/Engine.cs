// A plain stand-in for the Unity engine's player loop, for the host's part: it sends the messages
// Unity sends (Awake, Start, FixedUpdate, Update, OnTriggerEnter2D, OnDestroy), moves 2D bodies,
// finds trigger contacts between circle colliders and fires animation events. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<(GameObject obj, float at)> doomed = new List<(GameObject, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static float fixedClock;

        // Makes Input.GetMouseButtonDown(0) true during the next frame.
        public static void Click()
        {
            Input.clicked = true;
        }

        // Empties the scene, the tweens and the shared rewarded ad, so that the next scene starts afresh.
        public static void Clear()
        {
            foreach (GameObject go in scene)
                Kill(go);
            scene.Clear();
            doomed.Clear();
            touching.Clear();
            Input.clicked = Input.down = false;
            Time.time = fixedClock = 0;
            GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
        }

        // Runs frames of Time.deltaTime, with FixedUpdate and physics in steps of Time.fixedDeltaTime.
        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
            {
                Input.down = Input.clicked;
                Input.clicked = false;
                Awaken(Behaviours());
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.enabled && !b.started && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
                for (fixedClock += Time.deltaTime; fixedClock > Time.fixedDeltaTime - 1e-5f; fixedClock -= Time.fixedDeltaTime)
                {
                    Each("FixedUpdate");
                    Step();
                }
                foreach (Animator a in Components<Animator>().Where(a => a.enabled))
                {
                    string[] events = a.pending.ToArray();
                    a.pending.Clear();
                    foreach (string e in events)
                        SendMessage(a.gameObject, e);
                }
                Each("Update");
                foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
                {
                    doomed.Remove(d);
                    d.obj.transform.SetParent(null);
                    Kill(d.obj);
                }
                scene.RemoveAll(go => go.destroyed);
                Time.time += Time.deltaTime;
                Input.down = false;
            }
        }

        static void Kill(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                Send(b, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform)
                Kill(child.gameObject);
        }

        static IEnumerable<T> Components<T>() => scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();
        static IEnumerable<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();

        // Awake for each behaviour on an active object that isn't awake yet, after public List
        // fields left null become empty lists, as Unity's serializer gives them.
        internal static void Awaken(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList())
            {
                b.awoken = true;
                foreach (FieldInfo f in b.GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    if (f.GetValue(b) == null)
                        f.SetValue(b, Activator.CreateInstance(f.FieldType));
                Send(b, "Awake");
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.started && b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, args);
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // One fixed step: bodies that are not kinematic gain gravity and move by their velocity;
        // then each new contact sends OnTriggerEnter2D to both sides, the moving body's side first,
        // the contacts that the moving body reached first before the others.
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D b in Components<Rigidbody2D>().Where(b => !b.isKinematic))
            {
                b.velocity = new Vector2(b.velocity.x, b.velocity.y - 9.81f * b.gravityScale * dt);
                if (b.velocity.x != 0 || b.velocity.y != 0 || b.angularVelocity != 0)
                {
                    b.transform.position = b.transform.position + (Vector3)b.velocity * dt;
                    b.transform.rotation = b.transform.rotation * Quaternion.Euler(new Vector3(0, 0, b.angularVelocity * dt));
                }
            }
            List<Collider2D> colliders = Components<Collider2D>().Where(c => c.enabled && Reach(c) > 0).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D a, Collider2D b, double entry)> fresh = new List<(Collider2D, Collider2D, double)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 gap = a.transform.position - b.transform.position;
                    if (Math.Sqrt(gap.x * gap.x + gap.y * gap.y) >= Reach(a) + Reach(b))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                        fresh.Add(!Moving(a) && Moving(b) ? (b, a, Entry(b, a)) : (a, b, Entry(a, b)));
                }
            }
            touching = now;
            foreach (var (a, b, entry) in fresh.OrderByDescending(f => f.entry))
            {
                if (!a.enabled || !b.enabled)
                    continue;
                SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                SendMessage(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        // How far back along a's path the contact began: the farther, the sooner it was reached.
        static double Entry(Collider2D a, Collider2D b)
        {
            Vector3 gap = a.transform.position - b.transform.position;
            Vector3 path = ((Vector3)(a.GetComponent<Rigidbody2D>()?.velocity ?? Vector2.zero)).normalized;
            double along = gap.x * path.x + gap.y * path.y, reach = Reach(a) + Reach(b);
            return along + Math.Sqrt(along * along - gap.x * gap.x - gap.y * gap.y + reach * reach);
        }

        static float Reach(Collider2D c) => c.radius * Math.Abs(c.transform.lossyScale.x);

        static bool Moving(Collider2D c) => c.GetComponent<Rigidbody2D>() is Rigidbody2D b && !b.isKinematic;
    }
}
