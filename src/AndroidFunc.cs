/*
 * Bridges Unity and an Android activity class. Each outbound call builds an AndroidJavaClass named
 * after the app identifier plus ".UnityPlayerActivity", calls one static Java method on it, and
 * disposes the handle when the `using` scope ends. The inbound methods each take one string
 * argument. They log it, and the two reward methods parse it as an ad id and pass it to
 * IvySdk.Instance.VideoReward. Instance hands out one lazily created object.
 */
using UnityEngine;

public class AndroidFunc : MonoBehaviour
{
    private static AndroidFunc instance;
    private int adValue = 0;
    public static AndroidFunc Instance
    {
        get
        {
            // A MonoBehaviour made with new has no engine object, so Unity's == null is true for it.
            if (ReferenceEquals(instance, null))
            {
                // The object is built with `new` instead of being attached to a GameObject, so
                // Unity never calls Start or Update on it. Only its plain methods do anything.
                instance = new AndroidFunc();
                return instance;
            }
            else
            {
                return instance;
            }
        }//获取实例
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TestAndroidCall(string value)
    {
        Debug.Log("android call value:" + value);
    }

    public void CallAndroid()
    {
        //得到Java中UnityPlayerActivity类
        using AndroidJavaClass jc = new AndroidJavaClass(Application.identifier+ ".UnityPlayerActivity");
        jc.CallStatic("TestAndroidCall");
    }

    public void ShowRewardAd(int id)
    { 
        using AndroidJavaClass jc = new AndroidJavaClass(Application.identifier + ".UnityPlayerActivity");
        jc.CallStatic("ShowVideoAd",id);
        // adValue remembers the id of the last rewarded ad requested. It is written only here.
        adValue = id;

    }

    public void ShowFullAd()
    { 
        using AndroidJavaClass jc = new AndroidJavaClass(Application.identifier + ".UnityPlayerActivity");
        jc.CallStatic("ShowFullAd");
    }

    public bool HasRewardAd()
    {
        using AndroidJavaClass jc = new AndroidJavaClass(Application.identifier + ".UnityPlayerActivity");
        return jc.CallStatic<bool>("hasRewardAd");
    }

    public void VideoReward(string type)
    {
        Debug.Log("VideoReward:" + type);
        // int.Parse throws on a non-numeric string, so nothing is forwarded in that case. The
        // reward methods differ only in the event type they send.
        IvySdk.Instance.VideoReward(RiseSdk.AdEventType.InsertVideoClose, int.Parse(type), "", 0);
    }

    public void VideoRewardEnd(string type)
    {
        Debug.Log("VideoRewardEnd:" + type);
        IvySdk.Instance.VideoReward(RiseSdk.AdEventType.RewardVideoComplete, int.Parse(type), "", 0);
    }
}
