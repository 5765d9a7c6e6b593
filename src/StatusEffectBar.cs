using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled row of status effect icons above an enemy. It follows its owner and shows one icon per
/// effect the owner has, in the order they were added, as far as it has slots.
/// </summary>
public class StatusEffectBar : MonoBehaviour
{
	public List<Image> iconSlots = new List<Image>();
	/// <summary>
	/// World offset from the owner, e.g. above its head.
	/// </summary>
	public Vector2 offset = new Vector2(0f, 1.1f);

	private GameObject _owner;
	private Enemy _ownerEnemy;

	public void Init(GameObject owner)
	{
		_owner = owner;
		_ownerEnemy = owner.GetComponent<Enemy>();
		DrawIcons();
		FollowOwner();
	}

	/// <summary>
	/// Effects without an icon (e.g. Suck) take no slot. Unused slots are hidden.
	/// </summary>
	public void DrawIcons()
	{
		int slotIndex = 0;
		if (_ownerEnemy != null && _ownerEnemy.currentStatusEffects != null)
		{
			foreach (Enemy.StatusEffect effect in _ownerEnemy.currentStatusEffects)
			{
				if (slotIndex >= iconSlots.Count)
				{
					break;
				}
				Sprite icon = StatusEffectManager.instance.GetIconById(effect);
				if (icon == null)
				{
					continue;
				}
				iconSlots[slotIndex].sprite = icon;
				iconSlots[slotIndex].gameObject.SetActive(true);
				slotIndex++;
			}
		}

		for (int i = slotIndex; i < iconSlots.Count; i++)
		{
			iconSlots[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the icons and the owner before the bar goes back to the pool.
	/// </summary>
	public void Reset()
	{
		_owner = null;
		_ownerEnemy = null;
		DrawIcons();
	}

	private void LateUpdate()
	{
		FollowOwner();
	}

	private void FollowOwner()
	{
		if (_owner == null)
		{
			return;
		}
		Vector3 ownerPosition = _owner.transform.position;
		transform.position = new Vector3(ownerPosition.x + offset.x, ownerPosition.y + offset.y, transform.position.z);
	}
}
