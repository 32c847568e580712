/*
 * Adds a timed helper that strikes the enemy about 30 times a second while one is attackable. Each
 * hit deals twice TapDamage times ShadowBoost and shows its number through Hero's damage text
 * pool. On enable it finds the Hero by tag. It attacks at once if GameManager already has an
 * enemy, or else waits for the attackable event, and it destroys itself after ShadowDuration
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShadowClone : MonoBehaviour {

	public Sprite frameNormal;
	public Sprite frameAttack;

	private bool canAttack;
	private double damage;
	private Hero hero;
	private Tween attackTween;
	private int frame;

	void OnEnable () {
		hero = GameObject.FindWithTag ("Hero").GetComponent<Hero> ();

		float mp = ObscuredPrefs.GetFloat ("ShadowBoost", 1f);

		damage = ObscuredPrefs.GetDouble ("TapDamage", 1) * mp;

		FisherGuy.OnEnemyAttackable += OnAttack;
		GameManager.OnEnemyDied += OnStopAttack;
		GameManager.OnValuesUpdated += onValuesUpdated;

		DOVirtual.DelayedCall (ObscuredPrefs.GetFloat("ShadowDuration", 30f), destroy); 

		if (GameManager.hasEnemy ()) { OnAttack (); }
	}

	void OnDisable(){
		FisherGuy.OnEnemyAttackable -= OnAttack;
		GameManager.OnEnemyDied -= OnStopAttack;
		GameManager.OnValuesUpdated -= onValuesUpdated;
	}

	public void OnAttack(){
		
		canAttack = true;

		// Bosses land further left on the deck, so the clone stands further left for them.
		if (GameManager.isEnemyBoss () == false) {
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-150f, -270f);
		} else {
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-270f, -270f);
		}

		attack ();
	}


	void OnStopAttack(){

		attackTween.Kill ();

		GetComponent<Image>().sprite = frameNormal;

		canAttack = false;
	}

	void onValuesUpdated(){
		float mp = ObscuredPrefs.GetFloat ("ShadowBoost", 1f);

		damage = ObscuredPrefs.GetDouble ("TapDamage", 1) * mp;
	}


	private void attack(){

		if (canAttack) {

			// The two frames alternate on each hit to animate the strikes.
			if (frame == 0) { 
				frame = 1; 
				GetComponent<Image> ().sprite = frameAttack;
			} else {
				frame = 0;
				GetComponent<Image> ().sprite = frameNormal;
			}

			GameManager.damageEnemy (damage * 2);

			hero.spawnDamage (damage * 2);

			MasterAudio.PlaySound ("Effects", 1f, 1f, 0f, "sword_hit");

			// With damage 10 each hit deals 20, about 600 per second at one hit every 1/30 second.
			attackTween = DOVirtual.DelayedCall(1f/30f, attack);
		}
	}

	void destroy(){
		attackTween.Kill ();
		Destroy (gameObject);
	}
}
