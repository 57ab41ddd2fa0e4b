/*
 * Drives the player character that throws knives: it plays its animation triggers and sounds, aims
 * its hand at a target each frame while one is set, and hands the actual throw to
 * GameplayController. AddTarget and DeTarget switch the aiming on and off, and AnimateThrow and
 * Reload toggle throwablee around a throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public Animator theAnimator;
    public bool throwablee = true;
    public bool targetAcquired;
    public Transform target;
    public Transform hand;

    public List<AudioClip> clips;

    /// <summary>
    /// Assumes clips holds the grunt at index 0 and the step sound at index 1.
    /// </summary>
    public void PlayGrunt()
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = clips[0];
        GetComponent<AudioSource>().Play(); 
    }

    public void PlayStep()
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip =  clips[1];
        GetComponent<AudioSource>().Play();
    }

    public void Throw()
    {
        Debug.Log("Throwing Knife");
        GameplayController.Instance.ThrowKnife();
    }

    void Update()
    {
        if(targetAcquired)
        {
            // Turns the hand around the z axis to face the target; for a target one unit right and
            // one unit up from the hand, Atan2 gives 45 degrees.
            Vector3 v3 = target.position - hand.position;
            float rot = Mathf.Atan2(v3.y, v3.x) * Mathf.Rad2Deg;
            hand.rotation = Quaternion.AngleAxis(rot, Vector3.forward);
        }   
    }

    public void Arrive()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        theAnimator.SetTrigger("Arrive");
    }

    public void DeTarget()
    {
        targetAcquired = false;
        hand.rotation = Quaternion.Euler(Vector3.zero);
        ReIdle();
    }

    public void AddTarget(Transform theTarget)
    {
        targetAcquired = true;
        target = theTarget;
    }

    public void ReIdle()
    {
        theAnimator.SetTrigger("Idle");
    }

    /// <summary>
    /// From the Idle state the throw always starts with Swing; otherwise Random.Range(0,2) returns
    /// 0 or 1, giving Swing or BackSwing about half the time each.
    /// </summary>
    public void AnimateThrow()
    {
        throwablee = false;
        if(theAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            theAnimator.SetTrigger("Swing");
            return;
        }

        if(Random.Range(0,2) == 0)
        {
            theAnimator.SetTrigger("Swing");
        }
        else
        {
            theAnimator.SetTrigger("BackSwing");
        }
    }

    public void EndGame()
    {
        theAnimator.SetTrigger("Idle");
        DeTarget();

        // Slides the character 3 units left over 0.35 seconds, then hides it with a zero scale;
        // Arrive restores the position and scale.
        LeanTween.moveLocalX(this.gameObject, transform.localPosition.x - 3, 0.35f)
        .setOnComplete(() =>
        {
            transform.localScale = Vector3.zero;
        });
    }

    public void Reload()
    {
        throwablee = true;
    }

}
