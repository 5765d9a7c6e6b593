using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled health bar of an enemy. It follows its owner on the map and fills to the owner's share
/// of its max health.
/// </summary>
public class HealthBar : MonoBehaviour
{
	public Image fillImage;
	/// <summary>
	/// World offset from the owner, e.g. below its feet.
	/// </summary>
	public Vector2 offset = new Vector2(0f, -1.1f);

	private GameObject _owner;

	public void Init(GameObject owner)
	{
		_owner = owner;
		fillImage.fillAmount = 1f;
		FollowOwner();
	}

	public void UpdateHealth(float health, float maxHealth)
	{
		// A max of zero or less shows an empty bar rather than dividing by it.
		float percent = maxHealth > 0f ? Mathf.Clamp01(health / maxHealth) : 0f;
		fillImage.fillAmount = percent;
	}

	/// <summary>
	/// Runs after the owner has moved this frame.
	/// </summary>
	private void LateUpdate()
	{
		FollowOwner();
	}

	/// <summary>
	/// Only x and y follow; the bar keeps its own depth in the health bar layer.
	/// </summary>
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
