using UnityEngine;

/// <summary>
/// Sits on each map prefab and hands MapManager the map's own animator (e.g. the tutorial alarm).
/// </summary>
public class MapHelper : MonoBehaviour
{
	public Animator animator;
}
