/*
 * Builds a seven-day login reward panel from an inline JSON list and grants the reward for the
 * player's current day. Start fills each slot's texts, icons and backgrounds, comparing the slot's
 * position with GameDataManager.Instance.LoginDataIndex to mark it as claimed, current or
 * upcoming. ButtonGetReward reads the entry at that same index from the parsed data, so InitPanel
 * must have run first. It then grants the weapon, coins or diamonds, records the claim, advances
 * the index, stamps the sign time, saves and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
public class LoginRewardPanel : MonoBehaviour {

    /// <summary>
    /// Parsed reward list with one entry per day in order; filled by InitPanel and indexed by
    /// LoginDataIndex in ButtonGetReward.
    /// </summary>
    JsonData data;

    GameObject MainCanvas;

    void Start()
    {
        MainCanvas = GameObject.Find("Canvas");

        InitPanel();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void InitPanel()
    {
        this.transform.Find("ImgBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1082");
        this.transform.Find("ImgBG/BtnGet/TextGet").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1083");

        // Each entry's Type selects the reward kind. Num is an amount for Coins and Diamond but a
        // weapon id for Weapon, and CnName/EnName are the day labels chosen by language.
        string daystr = "[{ 'Type': 'Coins', 'Num': 5000, 'CnName': '第一天','EnName': 'day 1' }" +
            ",{ 'Type': 'Diamond', 'Num': 500, 'CnName': '第二天','EnName': 'day 2' }" +
            ",{ 'Type': 'Weapon', 'Num': 10252, 'CnName': '第三天','EnName': 'day 3' }" +
            ",{ 'Type': 'Coins', 'Num': 30000, 'CnName': '第四天','EnName': 'day 4' }" +
            ",{ 'Type': 'Diamond', 'Num': 1000, 'CnName': '第五天','EnName': 'day 5' }" +
            ",{ 'Type': 'Weapon', 'Num': 10332, 'CnName': '第六天','EnName': 'day 6' }" +
            ",{ 'Type': 'Weapon', 'Num': 10310, 'CnName': '第七天','EnName': 'day 7' }]";
        data = JsonMapper.ToObject(daystr);

        for (int i = 0; i < data.Count; ++i)
        {
            Transform trans;
            // Days 1 to 6 map by position to the first six children of the item row; the seventh
            // day uses its own separately named item.
            if (i<6)
            {
                trans = transform.Find("ImgBG/Image/Image").GetChild(i);
            }
            else
            {
                trans = transform.Find("ImgBG/Image/LoginRewardItem_7");
            }

            string iconUrl;
            string iconUrlOutline;
            string countStr;
            Color blackColor = new Color(84f/255, 45f / 255, 32f / 255);
            Color yellowColor = new Color(136f / 255, 97f / 255, 61f / 255);
            Color yellowColor2 = new Color(78f / 255, 38f / 255, 27f / 255);
            Color whiteColor = new Color(255f / 255, 255f / 255, 255f / 255);
            if (data[i]["Type"].ToString() == "Weapon")
            { 
                // The weapon id doubles as the key into allWeaponsDic and as the sprite file name,
                // with an _OutLine suffix for the outline sprite.
                string weaponid = data[i]["Num"].ToString();
                JsonData weaponData = WeaponManager.Instance.allWeaponsDic[weaponid];

                iconUrl = "uiassets/weapons/"+weaponid;

                iconUrlOutline = "uiassets/weapons/"+ weaponid + "_OutLine";

                countStr = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? weaponData["CNName"].ToString() : weaponData["Name"].ToString();
            }
            else
            {
                // Currency rewards hide the icon backdrop and show the amount, e.g. Num 5000
                // becomes "X5000"; any non-weapon type other than Diamond gets the coin icon.
                trans.Find("ImgIconBG").gameObject.SetActive(false);
                countStr = "X"+ data[i]["Num"].ToString();
                if (data[i]["Type"].ToString() == "Diamond")
                {
                    iconUrl = "uiassets/main/dimond_icon";
                    iconUrlOutline = iconUrl;
                }
                else
                {
                    iconUrl = "uiassets/main/coin_icon";
                    iconUrlOutline = iconUrl;
                }
            }
            trans.Find("TextDay").GetComponent<Text>().text = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? data[i]["CnName"].ToString() : data[i]["EnName"].ToString();
            trans.Find("TextDay").GetComponent<Text>().color = blackColor;
            trans.Find("TextCount").GetComponent<Text>().text = countStr;
            // Count text colour follows claim state: days before LoginDataIndex use yellowColor,
            // later days use yellowColor2, and the current day uses white.
            trans.Find("TextCount").GetComponent<Text>().color = i < GameDataManager.Instance.LoginDataIndex ? yellowColor: (i > GameDataManager.Instance.LoginDataIndex? yellowColor2 :  whiteColor);

            trans.Find("ImgIcon").GetComponent<Image>().sprite = Resources.Load(iconUrl, typeof(Sprite)) as Sprite;
            trans.Find("ImgOutline").GetComponent<Image>().sprite = Resources.Load(iconUrlOutline, typeof(Sprite)) as Sprite;

            // Exactly one of the three backgrounds is active per slot, since its index is either
            // below, above or equal to LoginDataIndex.
            trans.Find("ImgBGGotten").gameObject.SetActive(i < GameDataManager.Instance.LoginDataIndex);
            trans.Find("ImgBGNormal").gameObject.SetActive(i > GameDataManager.Instance.LoginDataIndex);
            trans.Find("ImgBGCurrent").gameObject.SetActive(i == GameDataManager.Instance.LoginDataIndex);
        }
    }

    public void ButtonGetReward()
    {
        if (data[GameDataManager.Instance.LoginDataIndex]["Type"].ToString() == "Weapon")
        {
            string weaponid = data[GameDataManager.Instance.LoginDataIndex]["Num"].ToString();
            WeaponManager.Instance.ChangeWeaponPropertyData(weaponid, "Unlock", "true");
        }
        else if (data[GameDataManager.Instance.LoginDataIndex]["Type"].ToString() == "Coins")
        {
            // Num is held as a JSON number, so it is read back through its string form.
            int coins = int.Parse(data[GameDataManager.Instance.LoginDataIndex]["Num"].ToString());
            CoinAndDiamondGroup.instance.RefreshCoinData(coins, "+", true,true);
        }
        else
        {
            int diamonds = int.Parse(data[GameDataManager.Instance.LoginDataIndex]["Num"].ToString());
            CoinAndDiamondGroup.instance.RefreshDiamondData(diamonds, "+", true);
        }
        // The claim flag key is "login" plus the claimed index, e.g. "login0" for the first day;
        // the key is built before the index is advanced.
        string key = "login" + GameDataManager.Instance.LoginDataIndex;
        GameDataManager.Instance.LoginData[key] = true;
        ++GameDataManager.Instance.LoginDataIndex;
        GameDataManager.Instance.SignTime = DateTime.Now;
        GameDataManager.Instance.SaveData();

        // Hiding the panel ends the claim, so the button cannot be pressed twice for the same
        // index while the panel stays hidden.
        this.transform.gameObject.SetActive(false);

    }
}
