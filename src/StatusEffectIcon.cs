using UnityEngine;

/// <summary>
/// Sits on each "StatusEffects/Icons/StatusEffectIcon*" prefab and holds the sprite that status
/// effect bars show for that effect.
/// </summary>
public class StatusEffectIcon : MonoBehaviour
{
	public Sprite icon;
}
