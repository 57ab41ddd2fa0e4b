using UnityEngine;

/// <summary>
/// UIController only lists these, so this component has no behaviour.
/// </summary>
public class QuestElement : MonoBehaviour
{
}
