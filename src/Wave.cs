/*
 * Rocks the element endlessly between its start and x -50 or 50, depending on left, in eased
 * 2-second swings.
 */
using UnityEngine;
using DG.Tweening;

public class Wave : MonoBehaviour {
	
	public bool left = true;

	void Start () {
		if(left){
			GetComponent<RectTransform>().DOAnchorPosX(-50f, 2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
		}else{
			GetComponent<RectTransform>().DOAnchorPosX(50f, 2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
		}
	}
}
