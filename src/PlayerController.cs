using UnityEngine;

/// <summary>
/// Holds the player's saved data. No purchase code exists, so nothing in the game sets the
/// purchase flags, and they stay false.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance { get; set; }

    public SaveData SavedData = new SaveData();

    void Awake()
    {
        Instance = this;
    }
}

public class SaveData
{
    public bool hasPurchased;
    public bool hasPurchasedRewarded;
}
