/*
 * Lightning strike: on enable the collider starts off, and a coroutine turns it on after a short
 * delay. The coroutine then draws a bolt from the top of the screen to this object, plays sound
 * and particles, and pools the object after Duration_Seconds. Each enemy touched takes fixed
 * damage and raises onLightningHit.
 */
using UnityEngine;
using System.Collections;
using DigitalRuby.ThunderAndLightning;

public class GizmoLightning : Gizmo
{
	private const float Knockback = 1f;
	private const float Attack_Damage = 150f;
	private const float Duration_Seconds = 0.4f;

	private CircleCollider2D _collider;

	/// <summary>
	/// Static, so one subscription hears hits from every lightning instance.
	/// </summary>
	public static HitEnemyEvent onLightningHit;
	public delegate void HitEnemyEvent();

	public GizmoLightning()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_collider = GetComponent<CircleCollider2D>();
	}
   	
	protected override void OnEnable()
	{
		base.OnEnable();

		_collider.enabled = false;

		StartCoroutine(DestroySelf());
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
        base.InteractWithEnemyOnEnter(enemy);

		enemy.TakeDamage(Attack_Damage, Knockback, 50f, true, true, true, true, false, null, null);

		if (onLightningHit != null)
			onLightningHit();
	}

	private IEnumerator DestroySelf()
	{
		yield return new WaitForSeconds(0.02f);

		_collider.enabled = true;

		// The bolt starts on the same side as the strike: a positive x picks 65–100% of the screen
		// width, otherwise 0–35%. For example, 0.8 on a 1920-pixel screen starts the bolt at pixel
		// 1536.
		var screenFraction = transform.position.x > 0 ? EpicRandom.Range(.65f, 1f) : EpicRandom.Range(0f, .35f);
		var topScreenPoint = new Vector3(Screen.width * screenFraction, Screen.height, 0f);
		var topWorldPoint = Camera.main.ScreenToWorldPoint(topScreenPoint);
		topWorldPoint = new Vector3(topWorldPoint.x, topWorldPoint.y, transform.position.z);
		
		LightningManager.instance.Source = topWorldPoint;
		LightningManager.instance.Destination = transform.position;
		LightningManager.instance.CallLightning();

		AudioManager.instance.PlaySound(AudioManager.instance.lightningClip);

		ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.EnergyHit, transform.localPosition, 0f, MapManager.MapLoader.Low);

		yield return new WaitForSeconds(Duration_Seconds);

		ObjectPool.Recycle(gameObject);
	}
}
