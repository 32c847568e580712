/*
 * Swims the sprite back and forth forever. Each pass flips its scale, waits 0 to 4 seconds, moves
 * to x 1000 or -1000 over 10 seconds, then calls the opposite turn.
 */
using UnityEngine;
using DG.Tweening;

public class Shark : MonoBehaviour {

	private RectTransform trans;

	void Start () {
		trans = GetComponent<RectTransform>();

		turnRight();
	}

	private void turnLeft(){
		trans.localScale = new Vector3(-1f, 1f, 1f);
		trans.DOAnchorPosX(-1000f, 10f).OnComplete(turnRight).SetDelay(Random.Range(0,5));
	}

	private void turnRight(){
		trans.localScale = new Vector3(1f, 1f, 1f);
		trans.DOAnchorPosX(1000f, 10f).OnComplete(turnLeft).SetDelay(Random.Range(0,5));
	}
}
