// A plain stand-in for the Unity engine's components and assets that the scripts use, with
// Unity's names (and for UnityEngine.UI, UnityEngine.Events and TMPro). Renderers, speakers and
// particle systems only record what they would show or play; Rigidbody2D and Collider2D are
// moved and tested by Engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out float v) ? v : 0;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material = new Material();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public bool useFullKinematicContacts;

        // Mass 1: a force acts for one fixed step, an impulse at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            float f = mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1;
            velocity = new Vector2(velocity.x + force.x * f, velocity.y + force.y * f);
        }
    }

    // A circle of radius times the object's scale about its position.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => name == state;
    }

    // SetTrigger makes that state the current one. The scene fills events as the clips' events
    // would be; they are sent to the Animator's object on the next frame.
    public class Animator : Behaviour
    {
        public string state;
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        internal List<string> pending = new List<string>();

        public void SetTrigger(string name)
        {
            state = name;
            if (events.TryGetValue(name, out string[] names))
                pending.AddRange(names);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
