/*
 * Runs the fishing cycle that brings each enemy onto the ship. Lowering the line ends in GetEnemy,
 * which hooks a new enemy from GameManager and reels it up. throwEnemy then jumps it onto the
 * deck, and onLanded initialises it, raises OnEnemyAttackable and lowers the line again. The enemy
 * field marks a hooked or landed enemy, so callers clear it before asking for the next one. Tween
 * durations are divided by GameSpeedBoost, which is refreshed on each values update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using CodeStage.AntiCheat.ObscuredTypes;

public class FisherGuy : MonoBehaviour {
	public delegate void EnemyAttackable();
	public static event EnemyAttackable OnEnemyAttackable;

	public CoinSpawner coinSpawner;
	public RectTransform ship;
	public Sprite frameThrow;
	public Sprite frameNormal;
	public RectTransform line;


	private Image img;
	private RectTransform enemy;
	private Tweener tween;
    private float speedup = 1f;

	void Start() {
        GameManager.OnValuesUpdated += onCheck;
		img = GetComponent<Image> ();
		line.anchoredPosition = new Vector2(0f, 720f);
		line.gameObject.SetActive(false);
        onCheck();
	}

    private void OnDisable() {
        GameManager.OnValuesUpdated -= onCheck;
    }

    private void onCheck() {
        speedup = ObscuredPrefs.GetFloat("GameSpeedBoost", 1f);
    }

	public void init(){
		img.sprite = frameNormal;
		line.gameObject.SetActive(true);

		MasterAudio.PlaySound("fishing reel");

		// When lowering finishes, GetEnemy hooks a new enemy only if none is current; otherwise it
		// just stops the reel sound.
		tween = line.DOAnchorPosY(130f, 0.5f/speedup).OnComplete(GetEnemy);
	}

	public void DespawnBoss(){
		// The boss is flipped and jumps off screen over 1.5 seconds, and onEscaped then fetches
		// the next enemy.
		enemy.localScale = new Vector3(-1f, 1f, 1f);
		enemy.DOJumpAnchorPos (new Vector2 (-1000f, -1200f), 700, 1, 1.5f).OnComplete (onEscaped);
		ship.GetComponent<GameManager>().setBossEscaped();
	}

	private void onEscaped(){
		
		Destroy (enemy.gameObject);
		enemy = null;

		GetEnemy();
	}

	public void GetNextEnemy(double worth, bool guardian){
		enemy = null;

		if (guardian) {
			coinSpawner.SpawnGems (worth);
		} else {
			coinSpawner.SpawnCoins (worth);
		}

		// If the line is still lowering, the GetEnemy call at its completion picks up the next
		// enemy instead.
		if (!tween.IsPlaying()) {
			GetEnemy ();
		} 
	}

	public void GetEnemyForced(){

		enemy = null;

		GetEnemy ();
	}

	public void GetEnemy(){

		if (enemy == null) {

			enemy = ship.GetComponent<GameManager> ().getEnemy ().GetComponent<RectTransform> ();
			enemy.SetParent (line);
			enemy.localScale = Vector3.one;
			enemy.GetComponent<Enemy> ().Resize ();
			if (!enemy.GetComponent<Enemy> ().isBoss) {
				// Bosses and regular enemies hang at mirrored horizontal offsets and at different
				// depths on the line.
				enemy.anchoredPosition3D = new Vector3 (37.5f, -255f, 0f);
			} else {
				enemy.anchoredPosition3D = new Vector3 (-37.5f, -300f, 0f);
			}
		
			MasterAudio.PlaySound("fishing reel");

			line.DOAnchorPosY (610f, 1/speedup).OnComplete (throwEnemy);
		} else { 
			MasterAudio.StopAllOfSound ("fishing reel"); 
		}

	}

	void throwEnemy(){
		
		MasterAudio.StopAllOfSound("fishing reel");

		img.sprite = frameThrow;
		line.gameObject.SetActive (false);

		enemy.SetParent (ship);

		// A bottom-centre pivot makes the landing y of -270 the point where the enemy's base
		// rests.
		enemy.pivot = new Vector2 (0.5f, 0f);
		enemy.anchoredPosition = new Vector2 (enemy.anchoredPosition.x, enemy.anchoredPosition.y - enemy.sizeDelta.y );
		if (!enemy.GetComponent<Enemy> ().isBoss) {
			enemy.DOJumpAnchorPos (new Vector2 (45, -270), 100f, 1, 0.5f/speedup).OnComplete (onLanded);
		} else {
			enemy.DOJumpAnchorPos (new Vector2 (-45, -270), 100f, 1, 0.5f/speedup).OnComplete (onLanded);
		}
	}

	void onLanded(){
		MasterAudio.PlaySound ("Effects", 1f, 1f, 0f, "landing bad guy");

		enemy.GetComponent<Enemy> ().init (this);

		if (OnEnemyAttackable != null)
			OnEnemyAttackable ();

		// The line is lowered again at once, but the GetEnemy at its end does nothing until
		// GetNextEnemy or GetEnemyForced clears enemy.
		init ();
	}
}
