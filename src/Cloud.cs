/*
 * Moves a UI element left one unit per frame and, once it passes x = -1000, moves it back to x =
 * 1000, keeping its height or picking a new one.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private RectTransform trans;
    public bool staticY;
    // Start is called before the first frame update
    void Start()
    {
        trans = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        trans.anchoredPosition = new Vector2(trans.anchoredPosition.x - 1, trans.anchoredPosition.y);
        if (trans.anchoredPosition.x < (-1000))
        {
            if (!staticY)
            {
                trans.anchoredPosition = new Vector2(1000, getRandomY());
            }
            else
            {
                trans.anchoredPosition = new Vector2(1000, trans.anchoredPosition.y);
            }
        }
    }

    int getRandomY()
    {
        int r = Random.Range(0, 500);
        // Rounds the random 0–499 height down to a multiple of 15, e.g. 37 becomes 30.
        int modResult = r % 15;
        if (modResult > 0)
        {
            r = r - modResult;
        }
        return r;
    }
}
