/*
 * Plays the start transition: the panel slides off and the ship slides in; when the ship arrives,
 * the game is initialised, the menu shown and the start screen hidden.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class Startup : MonoBehaviour
{
    public GameObject menu;
    public RectTransform ship;
    public void Play()
    {
        MasterAudio.PlaySound("button");
        GetComponent<RectTransform>().DOAnchorPosX(-1300, 1.9f).SetEase(Ease.OutQuad);
        // The ship's tween runs 0.1 s longer, so the panel is already off-screen when
        // onTwennFinished runs.
        ship.DOAnchorPosX(0, 2f).OnComplete(onTwennFinished).SetEase(Ease.OutQuad);
    }

    private void onTwennFinished()
    {
        ship.GetComponent<GameManager>().init();
        menu.SetActive(true);
        transform.parent.gameObject.SetActive(false);
    }
}
