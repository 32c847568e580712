/*
 * Handles the player's tap attack. Once GameManager reports it has initialised, each screen touch
 * runs a short coroutine that shows the attack frame. The tap damages the enemy and shows a damage
 * number if an enemy is attackable, and plays a miss sound otherwise. Attackability follows the
 * same FisherGuy and GameManager events the crew uses, and damage is recomputed from prefs on
 * every values update. Damage numbers come from a reusable pool that ShadowClone also uses through
 * spawnDamage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Hero : MonoBehaviour {

	public GameManager manager;
	public Sprite frameNormal;
	public Sprite frameAttack;

	private Image img;
	private bool canAttack;
    public RectTransform damageTextPrefab;
	private double damage;

    public List<RectTransform> obstacleDamageTextPrefabList = new List<RectTransform>();

	void OnEnable () {
		img = GetComponent<Image> ();

		InputTouch.OnTouchScreen += OnTouch;
		FisherGuy.OnEnemyAttackable += OnAttackPossible;
		GameManager.OnEnemyDied += OnNoAttackPossible;
		GameManager.OnValuesUpdated += OnDamageUpdate;

		OnDamageUpdate ();
        // This runs on every enable, so each re-enable adds another 20 hidden texts to the pool.
        CreateListDamageText(20);
	}

    void CreateListDamageText(int i) {
        for (int j = 0; j < i; j++) {
            _CreateListDamageText();
        }
    }

    RectTransform _CreateListDamageText() {
        RectTransform obj = Instantiate(damageTextPrefab);
        obj.SetParent(manager.gameObject.transform.parent, false);
        obj.gameObject.SetActive(false);
        obstacleDamageTextPrefabList.Add(obj);
        return obj;
    }

    RectTransform GetDamageText() {
        RectTransform obj;
        // An inactive entry can be reused; when every entry is active the pool grows by one.
        obj = obstacleDamageTextPrefabList.Find(o => { return o.gameObject.activeInHierarchy == false; });
        if (obj == null)
            obj = _CreateListDamageText();

        return obj;
    }

    void OnDisable(){
		InputTouch.OnTouchScreen -= OnTouch;
		FisherGuy.OnEnemyAttackable -= OnAttackPossible;
		GameManager.OnEnemyDied -= OnNoAttackPossible;
		GameManager.OnValuesUpdated -= OnDamageUpdate;
	}

	void OnTouch(){
		if(manager.hasInited())
			StartCoroutine (Hit ());
	}

	void OnAttackPossible(){
		canAttack = true;
	}

	void OnNoAttackPossible(){
		canAttack = false;
	}

	public void OnDamageUpdate(){
		float mp = ObscuredPrefs.GetFloat("TapDamageMultiplier", 1f);
		float relicsMp = ObscuredPrefs.GetFloat("TapDamageBoost", 1f);
		double dmg = ObscuredPrefs.GetDouble ("TapDamage", 1);

		// TapDamage 5 with multipliers 2 and 1.5 gives 15 per tap.
		damage = dmg * mp * relicsMp;
	}

	public void spawnDamage(double num){
        RectTransform txt = GetDamageText();
        txt.gameObject.SetActive(true);
		txt.GetComponent<DamageText> ().init (num);
	}


	IEnumerator Hit(){
		
		img.sprite = frameAttack;

		if (canAttack) {
			MasterAudio.PlaySound ("Effects", 1f, 1f, 0f, "sword_hit");

			GameManager.damageEnemy (damage);

			spawnDamage (damage);
		} else {
		
			MasterAudio.PlaySound ("Effects", 1f, 1f, 0f, "sword_miss");
		}

		// The attack frame shows for 0.05 seconds, even on a miss.
		yield return new WaitForSeconds (0.05f);

		img.sprite = frameNormal;
	}

}
