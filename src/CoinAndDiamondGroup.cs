/*
 * Keeps the coin and diamond counters on screen in step with the totals held by GameDataManager.
 * Awake publishes a static instance, so other scripts can call RefreshCoinData or
 * RefreshDiamondData. Both methods change the stored total, save it, then update the label and
 * play the group's Animation. A coin change can instead be shown as ten coins flying to the
 * counter, and in MainScene it also refreshes the three weapon slot buttons found under the
 * Canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class CoinAndDiamondGroup : MonoBehaviour {

    [SerializeField]
    public Text Coin;

    [SerializeField]
    public Text Diamond;

    /// <summary>
    /// Assigned in Awake, which runs before any Start, so callers can reach the counter early; if
    /// several exist, the last to wake is kept.
    /// </summary>
    public static CoinAndDiamondGroup instance;

    GameObject MainCanvas;

	// Use this for initialization
	void Start () {
        Coin.text = GameDataManager.Instance.Coins.ToString();
        Diamond.text = GameDataManager.Instance.Diamond.ToString();
        // MainCanvas is only read by RefreshCoinData in MainScene, so a root object named Canvas
        // must exist there.
        MainCanvas = GameObject.Find("Canvas");
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// sign must be a non-null "+" or "-"; any other value logs and returns before the total is
    /// changed or saved, and only "+" plays a sound.
    /// </summary>
    public void RefreshCoinData(int num,string sign,bool needCount = true,bool flyCoin = false)
    {
        if(sign.Equals("+"))
        {
            SAudio.Instance().PlayEffect("OGG/gem.ogg", 1f, -1);
            GameDataManager.Instance.Coins += num;
        }
        else if(sign.Equals("-"))
        {
            GameDataManager.Instance.Coins -= num;
        }
        else
        {
            Debug.Log("sign err");
            return;
        }
        // The total is saved before the display is touched, so the flying coins below already
        // compare against the final stored value.
        GameDataManager.Instance.SaveData();
        if(flyCoin)
        {
            // addValue is how far the label lags the new total, and each of the ten coins adds
            // addValue / 10 when it lands. For example, 25 gives 2 per coin, 20 in all, and the
            // tenth landing then writes the exact total, so the remainder lost to integer division
            // still appears.
            int addValue = GameDataManager.Instance.Coins - int.Parse(Coin.text);
            int addCount = 0;
            for (int i = 0; i < 10; i++)
            {
                GameObject coinObj = (GameObject)Instantiate(Resources.Load("uiprefab/coinPrefab"));
                coinObj.transform.SetParent(this.transform);
                coinObj.transform.localPosition = Vector3.zero;
                Vector3[] paths = new Vector3[3];
                paths[0] = coinObj.transform.localPosition;
                paths[1] = this.transform.Find("CoinGroup").localPosition;
                // The middle control point lands 0 to 300 units right of and 300 to 500 units
                // below the counter, so each coin takes its own arc before ending on CoinGroup.
                paths[1].x = UnityEngine.Random.Range(paths[1].x, paths[1].x + 300f);
                paths[1].y = UnityEngine.Random.Range(paths[1].y - 500f, paths[1].y - 300f);
                paths[2] = this.transform.Find("CoinGroup").localPosition;
                float duration = UnityEngine.Random.Range(1.2f, 1.5f);
                var tween = coinObj.transform.DOLocalPath(paths, duration, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InCubic).SetDelay(0.05f);
                tween.onComplete = () => {
                    Coin.text = (int.Parse(Coin.text) + addValue / 10).ToString();
                    this.transform.Find("CoinGroup").GetComponent<Animation>().Play();
                    addCount++;
                    if(addCount == 10)
                        Coin.text = GameDataManager.Instance.Coins.ToString();
                    Destroy(coinObj);
                };
            }
        }
        else
        {
            Coin.text = GameDataManager.Instance.Coins.ToString();
            this.transform.Find("CoinGroup").GetComponent<Animation>().Play();
        }
        // After every valid coin change in MainScene, slots 0, 1 and 2 are refreshed with the
        // main, pistol and secondary weapon ids.
        Scene scene = SceneManager.GetActiveScene();
        if(scene.name == "MainScene")
        {
            MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(GameDataManager.Instance.MainWeaponId, 0);
            MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(GameDataManager.Instance.PistolId, 1);
            MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshSlotButtonGun(GameDataManager.Instance.SecondaryWeaponId, 2);
        }
    }

    /// <summary>
    /// Follows the non-flying path of RefreshCoinData: an invalid sign returns early, otherwise the
    /// total is saved, the label set and the DiamondGroup animation played.
    /// </summary>
    public void RefreshDiamondData(int num, string sign, bool needCount = true)
    {
        if (sign.Equals("+"))
        {
            SAudio.Instance().PlayEffect("coin.ogg", 1f, -1);
            GameDataManager.Instance.Diamond += num;
        }
        else if (sign.Equals("-"))
        {
            GameDataManager.Instance.Diamond -= num;
        }
        else
        {
            Debug.Log("sign err");
            return;
        }
        GameDataManager.Instance.SaveData();
        Diamond.text = GameDataManager.Instance.Diamond.ToString();
        this.transform.Find("DiamondGroup").GetComponent<Animation>().Play();
    }
    // Update is called once per frame
    void Update () {
		
	}
}
