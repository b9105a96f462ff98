/*
 * Lazily created singleton that connects ad events from RiseSdkListener to the game UI. Init
 * subscribes VideoReward to OnAdEvent. VideoReward routes each rewarded-ad completion by reward id
 * to the panel that handles it, and when an ad closes it notifies the main menu and the HUD.
 * logValue is only stored and printed.
 */
using UnityEngine;
using RiseSdk;
using UnityEngine.SceneManagement;

public class IvySdk
{
    private int logValue = 1;
    private static IvySdk instance;

    public static IvySdk Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new IvySdk();
                return instance;
            }
            return instance;
        }
    }

    public void SetLogValue(int logValue_)
    {
        logValue = logValue_;
    }
    public void PrintLogValue()
    {
        Debug.Log("value:" + logValue);
    }
    /// <summary>
    /// Each call adds another subscription, so Init should run only once, or VideoReward will fire
    /// once per subscription.
    /// </summary>
    public void Init()
    {
        InitListeners();
    }

    private void InitListeners()
    {
        // The handler is bound to the singleton instance.
        RiseSdkListener.OnAdEvent += Instance.VideoReward;
    }

    public void VideoReward(AdEventType result, int rewardId,string tag,int adType)
    {
            Debug.Log(" IvySdk "+ result+"  rewardId " + rewardId +" tag" + tag + " type" + adType);
        switch (result)
        {
            case AdEventType.REWARDED:
                // Ids 1–4 go to the menu panel, 5 unlocks the secondary weapon, 6–8 go to the
                // weapon list, and 9–11 go to the HUD. Any other id is ignored.
                switch (rewardId)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        // Ids 1–8 require their Canvas objects to exist in the active scene,
                        // because GameObject.Find returns null for a missing object.
                        GameObject.Find("Canvas/MenuPanel").GetComponent<MenuPanel>().PanelVideoResult(rewardId);
                        break;
                    case 5: //解锁副武器
                        // The flag is changed only in memory and reaches the save file on the next
                        // GameDataManager.SaveData.
                        GameDataManager.Instance.SecondaryIsUnlock = true;
                        GameObject.Find("Canvas/SlotButtons").GetComponent<SlotButtons>().RefreshUnlockSecWeapon();
                        break;
                    case 6:    //三种武器广告奖励
                    case 7:
                    case 8:
                        GameObject.Find("Canvas/GroupWeaponListNew").GetComponent<GroupWeaponList>().PanelVideoResult(rewardId);
                        break;

                    case 9:
                    case 10:
                    case 11:
                        // Unity's null check on HUD.instance makes ids 9–11 do nothing when no HUD
                        // is present.
                        if (HUD.instance) HUD.instance.PanelVideoResult(rewardId);
                        break;
                }
                break;
            case AdEventType.CLOSED:
                // The menu and its message box are touched only while MainScene is active.
                if (SceneManager.GetActiveScene().name == "MainScene")
                {
                    GameObject.Find("Canvas/MenuPanel").GetComponent<MenuPanel>().PanelVieoClose();
                    GameObject.Find("Canvas/PanelMessage/MessageBox").gameObject.SetActive(false);
                }
                if (HUD.instance)
                {
                    HUD.instance.PanelVieoClose();
                }
                break;
        }
    }
    void Start()
    {

    }

    void Update()
    {

    }
}
