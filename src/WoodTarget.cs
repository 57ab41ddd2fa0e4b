/*
 * Runs a spinning wooden target that knives stick into. Start picks a random spin speed and
 * direction, which grows with GameplayController's current level and may be replaced by a
 * ping-pong tween, and FixedUpdate turns the object by that speed. Each knife contact lowers HP,
 * records the knife's body and plays a shake and flash. At zero HP it asks GameplayController to
 * explode, and Destroyed then scatters the remnants and attached knives and removes the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class WoodTarget : MonoBehaviour
{
    public List<int> randomList = new List<int>(){-1,1};
    public targetGeometry tg;

    #region SpinAnimated
    public LeanTweenType animationType;
    public bool gradualSpinChange;
    public bool gradualSpinLoop = true;
    public List<float> gradualSpinMultipliers =  new List<float>(){0.25f,0.75f};
    public float timeTook =5f;
    public float speed = 1f;
    public float rotateSpeed = 1f;
    public float maxRotSpeed = 1f;
    public List<int> rotateMultiplier = new List<int>(){-1, 1};
    #endregion
    #region Scoring
    public int finalScore = 3;
    public int HP = 5;
    #endregion

    #region VFX
    public SpriteRenderer thisSr;
    public Collider2D thisCollider;
    public int flashID = -1;
    public int spinID = -1;
    public List<GameObject> remnant;
    public List<Rigidbody2D> attachedKnives;
    public ParticleSystem hitParticle;
    public ParticleSystem crushParticle;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        if(attachedKnives.Count == 0)
        {
            attachedKnives = new List<Rigidbody2D>();
        }

        // The speed range runs from the inspector value up to that value plus level/15; at level
        // 30 with rotateSpeed 1 the pick falls between 1 and 3. A random entry of rotateMultiplier
        // then sets the direction.
        maxRotSpeed = rotateSpeed;
        maxRotSpeed += GameplayController.Instance.currentLevel/15f;
        rotateSpeed = Random.Range(rotateSpeed, maxRotSpeed);
        rotateSpeed *=  rotateMultiplier[Random.Range(0,rotateMultiplier.Count)];

        if(gradualSpinChange)
        {
            // Ping-pongs rotateSpeed between about +(speed+0.25..0.75) and -(speed+0.25..0.75)
            // over timeTook. The spin slows, reverses and returns, replacing the speed picked
            // above. The loop never ends by itself, so OnDestroy cancels it.
            spinID = LeanTween.value(speed +Random.Range(gradualSpinMultipliers[0], gradualSpinMultipliers[1]),
            speed*-1 - Random.Range(gradualSpinMultipliers[0], gradualSpinMultipliers[1]),
            timeTook)
            .setEase(animationType)
            .setLoopType(LeanTweenType.pingPong)
            .setOnUpdate((f) =>
            {
                rotateSpeed = f;
            }).uniqueId;
        }
    }
    void Update()
    {
        
    }

    private void OnDestroy()
    {
        LeanTween.cancel(spinID);
    }

    /// <summary>
    /// rotateSpeed is measured in turns per second: at 0.5 the target turns 180 degrees each
    /// second, and a negative value spins it the other way.
    /// </summary>
    private void FixedUpdate() 
    {
        transform.Rotate(new Vector3(0,0, 360 * Time.fixedDeltaTime* rotateSpeed));    
    }

    public void Init()
    {

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Both flying knives and already stuck ones count as hits.
        if(collision.tag.Contains("Sharp") || collision.tag.Contains("Stabbed"))
        {
            Hit(collision.gameObject);
        }
    }

    /// <summary>
    /// The knife is recorded before the HP check, so the final knife also falls away in Destroyed.
    /// On the killing hit the crush particles play and the shake and flash are skipped.
    /// </summary>
    public void Hit(GameObject theKnife)
    {
        HP--;

        attachedKnives.Add(theKnife.GetComponent<Rigidbody2D>());
        if(HP <= 0)
        {
            GameplayController.Instance.Explode();
            crushParticle.Play();
            return;
        }


        hitParticle.Play();
        ShakeLocalPosition(this.gameObject, 0.15f, 0.05f);
        // Cancelling with completion callbacks run resets the flash to 0 before a new one starts,
        // so quick hits don't stack. Each flash fades _FlashAmount from 0.75 to 0 over 0.25
        // seconds.
        LeanTween.cancel(flashID, true);
        flashID = LeanTween.value(0.75f, 0f, 0.25f).setEase(LeanTweenType.easeOutQuad).setOnUpdate((float f) =>
        {
            thisSr.material.SetFloat("_FlashAmount", f);
        }).setOnComplete(()=>
        {
            thisSr.material.SetFloat("_FlashAmount", 0);
        }).uniqueId;
    }

    public void Destroyed()
    {
        //ANIMATION STUFFS
        if(tg == targetGeometry.animated)
            transform.parent.parent.GetComponent<Animator>().enabled = false;
        // Hides the target and turns off its collider at once; the grandparent object that holds
        // it is only destroyed two seconds later.
        thisSr.enabled = false;
        thisCollider.enabled = false;
        GetComponent<AudioSource>().Play();

        foreach(GameObject piece in remnant)
        {
            piece.SetActive(true);
            piece.transform.parent = null;
            LeanTween.alpha(piece, 0f, 1.25f);
            // Random.Range with the larger float first still returns a value between 200 and 300.
            // The int Random.Range(-1,2) gives -1, 0 or 1, so a piece may not spin at all.
            piece.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-100f, 100f), Random.Range(300f,200f)));
            piece.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(240f,120f) *  Random.Range(-1,2);
            Destroy(piece, 2f);
        }

        foreach(Rigidbody2D knife in attachedKnives)
        {
            // Expects each knife's sprite two children down from its body, so the fade reaches the
            // visible graphic.
            LeanTween.alpha(knife.transform.GetChild(0).GetChild(0).gameObject, 0f, 1.25f);
            knife.GetComponent<Collider2D>().enabled = false;
            knife.isKinematic = false;
            knife.transform.parent = null;
            knife.gravityScale = 1f;
            knife.AddForce(new Vector2(Random.Range(-100f,100f), Random.Range(300f,200f)));
            // Knives use randomList instead, so they always spin at 120 to 240 degrees per second
            // in one of the two directions.
            knife.angularVelocity = Random.Range(240f,120f) *  randomList[Random.Range(0,randomList.Count)];
            Destroy(knife.gameObject, 2f);
        }
        Destroy(transform.parent.parent.gameObject, 2f);

        LeanTween.value(0,1f, 1.8f).setOnComplete(() =>
        {
        });
    }

    /// <summary>
    /// Cancels the object's other tweens, then for shakeDuration adds a random offset of up to
    /// intensity to the local position on every update, so the offsets pile up. At the end it eases
    /// back to the local origin over 0.1 seconds, which assumes the object rests at local zero.
    /// </summary>
    public void ShakeLocalPosition(GameObject obj, float shakeDuration = 0.5f, float intensity = 0.05f)
    {
        LeanTween.cancel(obj);
        LeanTween.value(obj, 1f, 0f, shakeDuration).setEase(LeanTweenType.easeOutQuad).setOnUpdate((float f) =>
        {
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + Random.insideUnitCircle.x * intensity,
                obj.transform.localPosition.y + Random.insideUnitCircle.y * intensity, 0f);
        }).setOnComplete(() =>
        {
            LeanTween.moveLocal(obj, Vector3.zero, 0.1f).setEase(LeanTweenType.easeOutQuad);
        });
    }
}
