/*
 * Pools coin and gem UI objects and turns a reward amount into at most three flying icons. As each
 * icon lands, its share of the amount is added to the total stored in ObscuredPrefs,
 * GameManager.UpdateValues is raised and the counter text refreshed. Pools grow on demand, and
 * objects return to them by being deactivated. Gem arrivals briefly swap the coin counter for the
 * gem counter with a cross-fade that restarts while gems keep arriving.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoinSpawner : MonoBehaviour
{
    public CanvasGroup coinCanvas;
    public CanvasGroup gemCanvas;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI gemText;
    public RectTransform coinPrefab;
    public RectTransform gemPrefab;
    public List<RectTransform> coinPrefabList = new List<RectTransform>();
    public List<RectTransform> gemPrefabList = new List<RectTransform>();

    private double totalCoins;
    private double totalGems;
    private bool isFading;
    private Tween fadeTween;

	/// <summary>
	/// Each enable adds 10 coins and 3 gems to the pools, on top of any created earlier; the gem
	/// counter starts hidden.
	/// </summary>
	void OnEnable(){
		GameManager.OnValuesUpdated += OnUpdateCoinText;        
        gemCanvas.alpha = 0;
        totalCoins = ObscuredPrefs.GetDouble("TotalCoins", 0);
        totalGems = ObscuredPrefs.GetDouble("TotalGems", 0);
        coinText.text = NumberGenerator.ConvertToShortNumber(totalCoins);
        CreateListCoins(10);
        CreateListGems(3);
	}

	void OnDisable(){
		GameManager.OnValuesUpdated -= OnUpdateCoinText;
	}

    public void SpawnCoins(double coins)
    {
        int c;
        // Icon count is the whole part of the amount, capped at 3: 2.5 gives 2 icons worth 1.25
        // each, 10 gives 3 icons worth 10/3 each, and below 1 nothing spawns and nothing is
        // credited.
        if (coins < 3)
        {
            c = (int)coins;
        }
        else
        {
            c = 3;
        }
        for (int i = 0; i < c; i++)
        {
            RectTransform coin = GetCoin();
            coin.gameObject.SetActive(true);
            // Fixed start point on the canvas; each coin flies from here to the anchored origin.
            coin.anchoredPosition = new Vector2(493, -930);
            coin.GetComponent<Coin>().initCoin(delegate{
                OnUpdateCoins(coins / c);
            });
        }
    }

    public void SpawnGems(double gems)
    {
        int c;
        if (gems < 3)
        {
            c = (int)gems;
        }
        else
        {
            c = 3;
        }
        for (int i = 0; i < c; i++)
        {
            RectTransform gem = GetGem();
            gem.gameObject.SetActive(true);
            gem.anchoredPosition = new Vector2(493, -930);
            gem.GetComponent<Coin>().initGem(delegate
            {
                OnUpdateGems(gems / c);
            });
        }
    }

    public void SpawnCoinsBird(double coins, Vector2 pos)
    {
        int c;
        if (coins < 3)
        {
            c = (int)coins;
        }
        else
        {
            c = 3;
        }
        for (int i = 0; i < c; i++)
        {
            RectTransform coin = GetCoin();
            coin.gameObject.SetActive(true);
            // Offset from the given position, so (0, 0) starts the coins at (450, -730).
            coin.anchoredPosition = new Vector2(pos.x + 450, pos.y - 730);
            coin.GetComponent<Coin>().initBird(delegate
            {
                OnUpdateCoins(coins / c);
            });
        }
    }

    void OnUpdateCoins(double coins)
    {
        // Re-reads the stored total instead of trusting the cached field, so coins spent
        // elsewhere, such as by a crew purchase, are not overwritten by a stale value.
        totalCoins = ObscuredPrefs.GetDouble("TotalCoins", 0);
        totalCoins += coins;
        ObscuredPrefs.SetDouble("TotalCoins", totalCoins);
        GameManager.UpdateValues();

        coinText.text = NumberGenerator.ConvertToShortNumber(totalCoins);
    }

    void OnUpdateGems(double gems)
    {
        totalGems = ObscuredPrefs.GetDouble("TotalGems", 0);
        totalGems += gems;
        ObscuredPrefs.SetDouble("TotalGems", totalGems);
        GameManager.UpdateValues();
        OnUpdateGemText();
    }

    /// <summary>
    /// OnValuesUpdated handler; shows the stored coin total whenever any value changes.
    /// </summary>
    void OnUpdateCoinText()
    {
        coinText.text = NumberGenerator.ConvertToShortNumber(ObscuredPrefs.GetDouble("TotalCoins"));
    }

    void OnUpdateGemText()
    {
        gemText.text = NumberGenerator.ConvertToShortNumber(ObscuredPrefs.GetDouble("TotalGems"));
        // The first gem shows the gem counter and schedules the fade back after 1 s; later gems
        // arriving while it shows restart that 1 s wait. Once fadeBack has run, fadeTween is null,
        // so gems landing during the fade back only update the text until resetFade clears
        // isFading.
        if (!isFading)
        {
            isFading = true;
            coinCanvas.DOFade(0, 0.5f);
            gemCanvas.DOFade(1, 0.5f);
            fadeTween = DOVirtual.DelayedCall(1, fadeBack, true);
        }else{
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = DOVirtual.DelayedCall(1, fadeBack, true);
            }
        }
    }

    void fadeBack()
    {
        // Cleared so OnUpdateGemText knows the delayed call has already fired.
        fadeTween = null;
        coinCanvas.DOFade(1, 0.5f);
        // isFading is released only when the gem counter has fully faded out.
        gemCanvas.DOFade(0, 0.5f).OnComplete(resetFade);
    }

    void resetFade()
    {
        isFading = false;
    }

    private void CreateListCoins(int i)
    {
        while (i > 0)
        {
            _CreateListCoins();
            i--;
        }
    }

    private void CreateListGems(int i)
    {
        while (i > 0)
        {
            _CreateListGems();
            i--;
        }
    }

    private RectTransform _CreateListCoins()
    {
        RectTransform temp = Instantiate(coinPrefab);
        temp.SetParent(transform, false);
        temp.gameObject.SetActive(false);
        coinPrefabList.Add(temp);
        return temp;
    }

    private RectTransform _CreateListGems()
    {
        RectTransform temp = Instantiate(gemPrefab);
        temp.SetParent(transform, false);
        temp.gameObject.SetActive(false);
        gemPrefabList.Add(temp);
        return temp;
    }

    private RectTransform GetCoin()
    {
        // The first inactive instance is free; a null result grows the pool by one.
        RectTransform temp = coinPrefabList.Find(o => !o.gameObject.activeInHierarchy);
        //if temp came back null, you don't have any free GameObjects
        if (temp == null)
        {
            temp = _CreateListCoins();
        }
        return temp;
    }

    private RectTransform GetGem()
    {
        RectTransform temp = gemPrefabList.Find(o => !o.gameObject.activeInHierarchy);
        //if temp came back null, you don't have any free GameObjects
        if (temp == null)
        {
            temp = _CreateListGems();
        }
        return temp;
    }
}
