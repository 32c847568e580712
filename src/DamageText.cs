/*
 * Shows a damage number at (0, -200) that rises to y -70 in 0.2 s while fading out, then
 * deactivates itself.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DamageText : MonoBehaviour
{
    public void init(double damage)
    {
        GetComponent<TextMeshProUGUI>().text = NumberGenerator.ConvertToShortNumber(damage);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
        GetComponent<CanvasGroup>().alpha = 1;

        GetComponent<RectTransform>().DOAnchorPosY(-70, 0.2f).OnComplete(onDone);
        // The fade ends just before the move, so the text is already invisible when onDone runs.
        GetComponent<CanvasGroup>().DOFade(0, 0.18f).SetEase(Ease.InExpo);
    }

    void onDone()
    {
        gameObject.SetActive(false);
    }
}
