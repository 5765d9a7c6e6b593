using UnityEngine;

/// <summary>
/// Particle systems do not take their parents' scale, so this copies the scale of a tracked object
/// (e.g. the map, which zooms) onto the particle's own transform. Update is also called directly
/// so a freshly placed particle is scaled before it first renders.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
	/// <summary>
	/// Degrees added to the z rotation the particle is created with, for art that points another
	/// way.
	/// </summary>
	public float zRotation;

	private GameObject _objectToTrackScale;
	private Vector3 _baseScale = Vector3.one;

	private void Awake()
	{
		_baseScale = transform.localScale;
	}

	public void SetObjectToTrackScale(GameObject objectToTrackScale)
	{
		_objectToTrackScale = objectToTrackScale;
	}

	public void Update()
	{
		if (_objectToTrackScale == null)
		{
			return;
		}
		transform.localScale = Vector3.Scale(_baseScale, _objectToTrackScale.transform.localScale);
	}
}
