/*
 * Bobs the arrow between its start and local Y 80 forever, 0.5 s each way.
 */
using DG.Tweening;
using UnityEngine;

public class ReadyArrow : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<RectTransform>().DOLocalMoveY(80, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

}
