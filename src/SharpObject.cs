/*
 * Handles one thrown knife from its appearance to its end. An Init overload scales it in and marks
 * it throwable, and Throw launches it toward the target while GameplayController readies the next
 * knife. Its trigger contacts then lead to Stab, which sticks it into a target and scores, or
 * Collate, which knocks it away and ends the run. The throwable and idle flags and the LeanTween
 * ids are shared between these steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharpObject : MonoBehaviour
{
    public SpriteRenderer graphic;
    public bool throwable;
    public string weaponName = "Piso";
    
    public bool idle = true;

    public Rigidbody2D thisRB;
    public Collider2D thisCollider;
    public AudioSource thisSource;
    public List<AudioClip> clips;

    public Transform target;
    public Transform scaler;
    public int scaleID = -1;
    public int moveID = -1;
    public int alphaID = -1;

    private void OnEnable()
    {
        
    }

    public void CalibrateTarget(Transform theTarget)
    {
        target = theTarget;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!GameplayController.Instance.isStarted)
                return;
        }
    }
    /// <summary>
    /// Each Init overload plays the appear sound and scales the knife in over 0.15 seconds,
    /// ignoring time scale so it still runs while the game is paused. The knife only becomes
    /// throwable when that scale-in completes.
    /// </summary>
    public void Init()
    {
        PlaySound(knifeSounds.shing);
        LeanTween.scale(this.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            throwable =true;
        });
    }

    public void Init(Vector3 appearPos)
    {
        PlaySound(knifeSounds.shing);
        // Starts transparent, 0.15 left of appearPos, and fades in and slides into place while it
        // scales in.
        graphic.color = new Color(1,1,1,0);
        transform.position = new Vector3(appearPos.x-0.15f, appearPos.y, appearPos.z);
        LeanTween.moveX(this.gameObject, transform.position.x + 0.15f, 0.15f).setIgnoreTimeScale(true);
        LeanTween.alpha(graphic.gameObject, 1f, 0.15f).setIgnoreTimeScale(true);
        LeanTween.scale(this.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            throwable = true;
        });
    }

    /// <summary>
    /// Same scale-in as the plain Init, but swaps the displayed sprite first.
    /// </summary>
    public void Init(Sprite _graphic)
    {
        PlaySound(knifeSounds.shing);
        graphic.sprite = _graphic;
        LeanTween.scale(this.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            throwable =true;
        });
    }

    /// <summary>
    /// Combines the sprite swap with the fade-and-slide entrance from appearPos.
    /// </summary>
    public void Init(Sprite _graphic, Vector3 appearPos)
    {
        PlaySound(knifeSounds.shing);
        graphic.sprite = _graphic;
        graphic.color = new Color(1,1,1,0);
        transform.position = new Vector3(appearPos.x-0.15f, appearPos.y, appearPos.z);
        LeanTween.moveX(this.gameObject, transform.position.x + 0.15f, 0.15f).setIgnoreTimeScale(true);
        LeanTween.alpha(graphic.gameObject, 1f, 0.15f).setIgnoreTimeScale(true);
        LeanTween.scale(this.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            throwable =true;
        });
    }

    /// <summary>
    /// Shrinks the knife to nothing and destroys its GameObject afterwards, so nothing may use this
    /// instance after the call.
    /// </summary>
    public void CancelActive()
    {
        idle = true;
        LeanTween.scale(this.gameObject, Vector3.zero, 0.15f).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

    public void TryThrow()
    {
        Debug.Log("Try Throwing Sharp");
        // Cancelling with completion callbacks run finishes any pending Init tween, which sets
        // throwable, so a knife still scaling in can be thrown at once.
        LeanTween.cancel(this.gameObject, true);
        Throw();
    }

    /// <summary>
    /// Returns false and leaves the knife in place when it isn't throwable yet. On success it
    /// detaches from its parent, tells GameplayController to use up a knife and prepare the next
    /// one, aims along the line to target and sets a speed of 15 units per second in that
    /// direction.
    /// </summary>
    public bool Throw()
    {
        if(!throwable)
        {
            Debug.Log("Somehow It's False");
            return false;
        }
        
        Debug.Log("Middle of Throwing");
        idle = true;
        PlaySound(knifeSounds.swing);
        transform.parent = null;
        GameplayController.Instance.DecreaseAvailableKnife();
        GameplayController.Instance.PrepareNextKnife();
        transform.rotation = Quaternion.Euler(Vector3.zero);
        scaler.rotation = Quaternion.Euler(new Vector3(0,0,-90));
        Vector3 v3 = target.position - transform.position;
        // A target straight above the knife gives Atan2 = 90 degrees, so the knife rotates to
        // point up.
        float rot = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
        transform.localRotation = Quaternion.AngleAxis(rot, Vector3.forward);
        throwable = false;

        Vector3 dir = (target.position - transform.position).normalized;
        thisRB.velocity = new Vector2(15 * dir.x, 15 * dir.y);
        return true;
    }

    /// <summary>
    /// Puts a knife back at GameplayController's start position with full opacity, collider on and
    /// ready to throw.
    /// </summary>
    public void Restore()
    {
        transform.parent = GameplayController.Instance.startPosition;
        transform.localPosition = new Vector3(0,0,0);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        graphic.color = new Color(1f,1f,1f,1f);
        thisCollider.enabled =true;
        throwable = true;
        idle = false;
    }

    /// <summary>
    /// Freezes the knife as a kinematic body and parents it to the hit object so it turns with the
    /// target. The tag changes to Stabbed so a stuck knife is no longer matched as a flying Sharp,
    /// then one point is scored.
    /// </summary>
    public void Stab(Transform newParent)
    {
        thisRB.isKinematic = true;
        thisRB.useFullKinematicContacts = true;
        thisRB.velocity = Vector2.zero;
        idle = true;

        thisRB.isKinematic = true;
        thisRB.useFullKinematicContacts = true;
        transform.parent = newParent;
        graphic.GetComponent<RotateStaticly>().enabled = false;
        graphic.transform.localRotation = Quaternion.Euler(Vector3.zero);

        PlaySound(knifeSounds.stab);
        // Pushes the stuck knife one unit further along z in the target's local space.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 1f);
        this.gameObject.tag ="Stabbed";
        GameplayController.Instance.IncreaseScore(1);
    }

    public void StabThrough()
    {
        GameplayController.Instance.IncreaseScore(2);
    }

    /// <summary>
    /// Ends the run: gravity and a random impulse (x from -1 to -0.15, y from -2 to 2) send the
    /// knife tumbling at -120 degrees per second with its collider off. After a 0.15 second delay
    /// it fades over 0.15 seconds, then stops moving and asks GameplayController to offer a
    /// continue.
    /// </summary>
    public void Collate()
    {
        GameplayController.Instance.isStarted = false;
        thisRB.gravityScale = 2f;
        thisRB.velocity = Vector2.zero;
        thisRB.AddForce(new Vector2(Random.Range(-0.15f, -1f), Random.Range(2f, -2f)), ForceMode2D.Impulse);
        thisRB.angularVelocity = Random.Range(-120f, -120f);
        thisCollider.enabled = false;

        PlaySound(knifeSounds.collate);
        LeanTween.alpha(graphic.gameObject, 0f, 0.15f).setDelay(0.15f).setOnComplete(() =>
        {
            thisRB.gravityScale = 0f;
            thisRB.velocity = Vector2.zero;
            thisRB.angularVelocity =0f;
            GameplayController.Instance.OfferContinue();
        });
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any tag containing Target counts, so several target tags can share this check.
        if(collision.tag.Contains("Target"))
        {
            Stab(collision.transform);
        }

        // A knife already stuck in the target no longer carries the Sharp tag, so when a newly
        // thrown knife touches it, the stuck knife's trigger collates the newcomer.
        if(collision.CompareTag("Sharp"))
        {
            collision.GetComponent<SharpObject>().Collate();
        }
        
    }


    /// <summary>
    /// The knifeSounds value is used as an index into clips, so the enum order must match the order
    /// of clips.
    /// </summary>
    public void PlaySound(knifeSounds sound)
    {
        thisSource.Stop();
        thisSource.clip = clips[(int)sound];
        thisSource.Play();
    }
}
