/*
 * Serum that stays until a wave's last enemy dies, then returns itself to the pool. It subscribes
 * to that event only while enabled.
 */
using UnityEngine;

public class GizmoStrengthSerum : Gizmo
{
	public GizmoStrengthSerum()
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		WaveManager.onLastEnemyKilled += HandleEvent_WaveManager_LastEnemyKilled;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		WaveManager.onLastEnemyKilled -= HandleEvent_WaveManager_LastEnemyKilled;
	}

	private void HandleEvent_WaveManager_LastEnemyKilled(bool forcedWaveOver)
	{
		// The object is recycled whether or not the wave was forced over.
		ObjectPool.Recycle(gameObject);
	}
}
