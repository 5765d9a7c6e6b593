/*
 * Adds no members, so it behaves exactly as the base Gizmo.
 */
using UnityEngine;

public class GizmoMantisBugMaster : Gizmo
{
	public GizmoMantisBugMaster()
	{
	}
}
