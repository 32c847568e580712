/*
 * Gives a pooled coin, gem or bird-coin icon a physics pop, then after a short delay tweens it to
 * the anchored origin, plays the collect sound, runs the caller's reward callback and deactivates
 * itself. Deactivation is what lets CoinSpawner hand the same object out again.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Coin : MonoBehaviour
{
    Rigidbody2D rig;
    RectTransform rect;

    private void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
        rect = GetComponent<RectTransform>();
        
    }

    public void initCoin(DG.Tweening.TweenCallback callback)
    {
        // Upward push of 200 plus a sideways push from -100 to 149, because the integer
        // Random.Range excludes its upper bound.
        rig.AddForce(Vector2.up * 200);
        rig.AddForce(new Vector2(Random.Range(-100, 150), 0));
        // The true flag makes the delay ignore Time.timeScale.
        DOVirtual.DelayedCall(Random.Range(1f, 2f), delegate {
            FlyToInterface(callback);
        },true);
    }

    public void initGem(DG.Tweening.TweenCallback callback)
    {
        rig.AddForce(Vector2.up * 200);
        rig.AddForce(new Vector2(Random.Range(-100, 150), 0));
        DOVirtual.DelayedCall(Random.Range(1f, 2f), delegate {
            FlyToInterface(callback);
        },true);
    }

    public void initBird(DG.Tweening.TweenCallback callback)
    {
        rig.AddForce(Vector2.up * 200);
        rig.AddForce(new Vector2(Random.Range(-100, 150), 0));
        // Bird coins wait only 0.5 to 1 s before flying.
        DOVirtual.DelayedCall(Random.Range(0.5f, 1f), delegate {
            FlyToInterface(callback);
        },true);
    }

    void FlyToInterface(DG.Tweening.TweenCallback callback)
    {
        rect.DOAnchorPos(Vector2.zero, 1f).SetEase(Ease.InQuad).OnComplete(delegate {
            reset(callback);
        });
    }

    void reset(DG.Tweening.TweenCallback callback)
    {
        MasterAudio.PlaySoundAndForget("Effects", 1f, 1f, 0f, "coin collect");
        // The reward is credited before the object goes inactive and becomes free in the pool.
        callback();
        gameObject.SetActive(false);
    }
}
