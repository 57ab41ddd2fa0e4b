using UnityEngine;

/// <summary>
/// Turns its object about z at a steady speed while enabled: the knife's graphic spins until Stab
/// disables it.
/// </summary>
public class RotateStaticly : MonoBehaviour
{
    // Degrees per second.
    public float speed = 720f;

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
    }
}
