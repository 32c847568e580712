/*
 * Runs an automatic crew attacker that fires projectiles at the current enemy while one is
 * attackable. The FisherGuy attackable event starts the attacks and the GameManager enemy-died
 * event stops them. Each attack spawns a munition that tweens to a fixed target point and, on
 * arrival, deals damage through GameManager.damageEnemy. It then schedules the next attack, and
 * flight time scales with the distance that OnEnable computes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class CrewMember : MonoBehaviour {

	public string pirateName;

	public GameObject munitionPrefab;
	public RectTransform munitionSpawnpoint;

	public Sprite frameNormal;
	public Sprite frameAttack;

	public float attackSpeed;

	public bool streight;
	public bool rotate;

	private RectTransform rect;
	private bool canAttack;
	private float dist;
	private Tween frameTween;
	private Tween attackTween;


	/// <summary>
	/// dist measures from a point half the member's width right of its anchored position to the
	/// target (5, -240), then divides by 100. A gap of 300 units gives dist 3, so a flight of 0.3
	/// seconds.
	/// </summary>
	void OnEnable () {
		rect = GetComponent<RectTransform> ();

		FisherGuy.OnEnemyAttackable += OnAttack;
		GameManager.OnEnemyDied += OnStopAttack;

		// pirate positions are hardcoded cause consistency is more important than infinity
		dist = Mathf.Sqrt(Mathf.Pow(5f - (rect.anchoredPosition.x + (rect.sizeDelta.x/2)), 2) + Mathf.Pow(-240f - rect.anchoredPosition.y, 2))/100f;
	}

	void OnDisable(){
		FisherGuy.OnEnemyAttackable -= OnAttack;
		GameManager.OnEnemyDied -= OnStopAttack;
	}

	public void OnAttack(){
		canAttack = true;
		// This first delay is not kept in attackTween, so a stop that comes before it fires is
		// handled only by the canAttack check in attack.
		DOVirtual.DelayedCall (attackSpeed/10f, attack);
	}


	void OnStopAttack(){

		attackTween.Kill ();
		frameTween.Kill ();

		GetComponent<Image>().sprite = frameNormal;

		canAttack = false;
	}

	private void attack(){

		if (canAttack) {
			
			GetComponent<Image>().sprite = frameAttack;

			RectTransform munition = Instantiate (munitionPrefab).GetComponent<RectTransform>();
			// Parenting to the spawn point with a zero position puts the munition there;
			// reparenting while keeping its world position lets it fly on its own.
			munition.SetParent(munitionSpawnpoint, false);
            munition.anchoredPosition = Vector2.zero;
            munition.SetParent(this.transform.parent);

            munition.localScale = rect.localScale;

            if (streight) {
				// SetId tags every tween of this munition with its object, so onImpact can kill
				// them all, the rotation included.
				munition.DOAnchorPos (new Vector2 (5, -240), 0.1f*dist).OnComplete(() => onImpact(munition.gameObject)).SetId(munition.gameObject);
			} else {
				munition.DOJumpAnchorPos (new Vector2 (5, -240), 600, 1, 0.1f*dist).OnComplete(() => onImpact(munition.gameObject)).SetId(munition.gameObject);
			}

			if (rotate) {
				munition.DOLocalRotate (new Vector3 (0, 0, 210*dist), 0.1f*dist, RotateMode.LocalAxisAdd).SetId(munition.gameObject);
			}
				
			float mp = ObscuredPrefs.GetFloat("CrewIASMultiplier", 1f);

			frameTween = DOVirtual.DelayedCall (0.1f, resetFrame);

			// Later shots wait attackSpeed divided by CrewIASMultiplier, so attackSpeed 2 with a
			// multiplier of 2 fires every second.
			attackTween = DOVirtual.DelayedCall(attackSpeed/mp, attack);
		}

	}


	private void onImpact(GameObject obj){
		
		double dmg = ObscuredPrefs.GetDouble(this.pirateName + "Damage");

		float mp = ObscuredPrefs.GetFloat("CrewDPSMultiplier", 1f);
		float relicsMp = ObscuredPrefs.GetFloat("CrewDPSRelicBoost", 1f);

		// With base damage 10, multipliers 1.5 and 2 and attackSpeed 2, a hit deals 10 × 1.5 × 2 ×
		// 2 = 60.
		double finalDmg = mp * dmg * relicsMp;
		finalDmg *= attackSpeed;

		GameManager.damageEnemy (finalDmg);

		DOTween.Kill (obj);
		Destroy (obj);
	}

	private void resetFrame()
	{
		GetComponent<Image> ().sprite = frameNormal;
	}




}
