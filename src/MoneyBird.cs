/*
 * Runs a reward bird that flies across one row of the screen and pays coins when tapped. Once
 * init() starts it, a single tween handle, time, chains delayed calls: Spawn picks a side, the
 * bird flies in, hovers, flies off, and the next Spawn is scheduled. A player-return event instead
 * parks the bird on screen with an away reward. onClick pays out, hides the bird and restarts the
 * chain.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class MoneyBird : MonoBehaviour
{
    /// <summary>
    /// Receives the payout amount and the bird's anchored position in onClick.
    /// </summary>
    public CoinSpawner coins;
    /// <summary>
    /// Used by FlyRight, where the bird enters from the left; mirror is used by FlyLeft, where it
    /// enters from the right.
    /// </summary>
    public RuntimeAnimatorController original;
    public RuntimeAnimatorController mirror;
    private CanvasGroup canvas;
    private RectTransform rect;
    /// <summary>
    /// Payout written by Spawn or onComeBack and read by onClick, so the last writer sets the
    /// amount.
    /// </summary>
    private double money;
    /// <summary>
    /// Growth base of both rewards: each level multiplies the payout by 1.3.
    /// </summary>
    private double baseVar = 1.3; 
    /// <summary>
    /// Handle of the pending delayed call, replaced by each step of the flight chain and killed
    /// when the chain must stop.
    /// </summary>
    private Tween time;
    private bool isComingBack;
    // Start is called before the first frame update
    void Start()
    {
        ComeBack.OnPlayerComeBack += onComeBack;
        canvas = GetComponent<CanvasGroup>();
        rect = GetComponent<RectTransform>();
        // Starts hidden, not clickable, and parked off to the left at x = -1000.
        canvas.alpha = 0;
        canvas.interactable = false;
        rect.anchoredPosition = new Vector2(-1000,440);
    }

    private void OnDisable()
    {
        ComeBack.OnPlayerComeBack -= onComeBack;
    }

    void onComeBack(double timer)
    {
        int level = GameManager.getCurrentLevel();
        // Away rewards need level 5 or higher and more than 30 seconds away. Example: 600 s at
        // level 5 gives 10 minutes, and 10 × 1.3^5 ≈ 37.13 rounds to 37 coins.
        if (level > 4 && timer > 30)
        {
            // Caps the counted absence at 360000 seconds, which is 6000 minutes.
            timer = timer > 360000 ? 360000 : timer;
            int minutes = Mathf.FloorToInt((float)timer / 60f);
            
            money = System.Math.Round(minutes * System.Math.Pow(baseVar, level));

            // This flag makes the next init() show the bird in place instead of scheduling a
            // normal flight. The pending spawn timer and a running flight are killed so the bird is
            // not moved while it waits to be tapped.
            isComingBack = true;
            time.Kill();
            rect.DOKill();
            // -312 is the same resting x that both flights glide to.
            rect.anchoredPosition = new Vector2(-312, 440);
            canvas.alpha = 1;
            canvas.interactable = true;
        }
    }

    public void init()
    {
        if (!isComingBack)
        {
            // Normal path: the first bird comes 45 to 75 seconds after init.
            time = DOVirtual.DelayedCall(Random.Range(45f, 75f), Spawn);
        }
        else
        {
            // Return path: onComeBack has already shown the bird. No spawn timer is started here;
            // the next one is scheduled by onClick. Clearing the flag limits this skip to one
            // init.
            rect.anchoredPosition = new Vector2(-312, 440);
            canvas.alpha = 1;
            canvas.interactable = true;
            isComingBack = false;
        }
    }

    void Spawn()
    {
        int level = GameManager.getCurrentLevel();
        // Below level 5 no bird appears, and the check repeats every 45 to 75 seconds until the
        // level is reached.
        if (level > 4)
        {
            // Flight reward is 10 × 1.3^level. Example: level 6 gives 10 × 4.8268 ≈ 48.
            money = System.Math.Round(10 * System.Math.Pow(baseVar, level));

            // Random.Range with int bounds excludes the upper bound, so side is 0 or 1 with even
            // odds.
            int side = Random.Range(0, 2);
            if (side == 0)
            {
                FlyLeft();
            }
            else
            {
                FlyRight();
            }
        }
        else
        {
            time = DOVirtual.DelayedCall(Random.Range(45f, 75f), Spawn);
        }
    }

    void FlyLeft()
    {
        canvas.alpha = 1;
        canvas.interactable = true;
        GetComponent<Animator>().runtimeAnimatorController = mirror;
        // Enters at the right edge, x = 1376, and glides to -312 in 5 s. It leaves 10 s after
        // spawning, which leaves 5 s of hovering.
        rect.anchoredPosition = new Vector2(1376,440);
        rect.DOAnchorPosX(-312, 5); 
        time = DOVirtual.DelayedCall(10,FlyOffLeft);
    }

    void FlyRight()
    {
        canvas.alpha = 1;
        canvas.interactable = true;
        GetComponent<Animator>().runtimeAnimatorController = original;
        rect.anchoredPosition = new Vector2(-2000, 440);
        rect.DOAnchorPosX(-312, 5);
        time = DOVirtual.DelayedCall(10, FlyOffRight);
    }

    void FlyOffLeft()
    {
        // Leaves over 5 s. The next Spawn comes 35 to 50 s later, counted from the start of this
        // exit.
        rect.DOAnchorPosX(-2000, 5);
        time = DOVirtual.DelayedCall(Random.Range(35f, 50f), Spawn);
    }

    void FlyOffRight()
    {
        rect.DOAnchorPosX(1376, 5);
        time = DOVirtual.DelayedCall(Random.Range(35f, 50f), Spawn);
    }

    public void onClick()
    {
        MasterAudio.PlaySoundAndForget("Effects",1,1f,0,"money bird");
        // Pays at the bird's current position, so a tap during a flight pays where the bird is at
        // that moment.
        coins.SpawnCoinsBird(money, rect.anchoredPosition);
        // Stops both the pending timer and any movement before hiding, so no later step moves or
        // shows the bird again.
        time.Kill();
        rect.DOKill();
        canvas.interactable = false;
        canvas.alpha = 0;
        // The away reward is paid once: init() must not show it again.
        isComingBack = false;
        rect.anchoredPosition = new Vector2(-1000, 440);
        // After a tap, the next bird comes 30 to 45 seconds later.
        time = DOVirtual.DelayedCall(Random.Range(30f, 45f), Spawn);

    }
}
