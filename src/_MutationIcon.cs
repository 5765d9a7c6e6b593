using UnityEngine;

/// <summary>
/// Sprite holder on the Resources "MutationIcons/MutationIcon" + MutId prefabs.
/// </summary>
public class _MutationIcon : MonoBehaviour
{
    public Sprite icon;
    public Sprite iconLocked;
}
