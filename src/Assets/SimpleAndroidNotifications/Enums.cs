/*
 * Declares the game's enumerations: ad slot ids, reward currencies, knife ids and sounds, player
 * actions, target shapes, and the notification icon set in its own namespace. Every enum except
 * NotificationIcon starts with none = -1, so none can mark an unset value while the real members
 * count from 0.
 */
using UnityEngine;

#region rewarded ads
public enum erewardedAdIds
{
    /// <summary>
    /// Since none is -1, rewardedRevive is 0 and rewardedMultiply is 3.
    /// </summary>
    none = -1
    , rewardedRevive
    , rewardedAlternative
    , rewardedFreeCoin
    , rewardedMultiply
}
#endregion

#region interistiaal ads
public enum einterisitalAdIds
{
    none = -1
    , menuIn
    , pauseIn
    , stageIn
}
#endregion

#region banner ads
public enum ebannerAdIds
{
    none = -1
    , banner
}
#endregion

#region rewardType
public enum rewardType
{
    none  = -1
    , money
    , gem
    , exp
}
#endregion

#region Knife IDs
public enum knifeIDs
{
    none = -1
    , Regular_Knife
    , Sharp_Knife
    , BloodForge_Sharp_Knife
    , Screwdriver
}
#endregion

#region Knife Sound
public enum knifeSounds
{
    none = -1
    , sheath
    , shing
    , swing
    , stab
    , collate
}
#endregion

#region Actions
public enum Actions
{
    none = -1
    , Play
    , Throw
    , Land
    , Land_Boss
    , Miss
    , Buy_Knife
    , Buy_Char
    , VIP
    , Visit_Sosmed
}
#endregion

#region Target Geometry
public enum targetGeometry
{
    none = -1
    , round
    , rectangle
    , triangle
    , animated
    , rotAnim
}
#endregion

#region Notification
namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// No explicit values here, so Bell is 0 and mpe is 6.
    /// </summary>
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star,
        mpe
    }
}
#endregion
