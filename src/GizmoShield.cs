/*
 * Declares no members, so all of its behavior comes from the base Gizmo.
 */
using UnityEngine;

public class GizmoShield : Gizmo
{
	public GizmoShield()
	{

	}
}
