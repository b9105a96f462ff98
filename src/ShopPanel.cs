/*
 * Builds the special-weapon shop list and handles selecting and buying. Awake caches the Canvas
 * and the shop ScrollRect; Start fills the ScrollRect's content with one row per
 * WeaponManager.SpecialWeapons entry and selects the first. curSelectItemId holds the selected
 * weapon ID: RefreshInfoView sets it and redraws the detail group, ButtonItemClick moves the
 * highlight, and ButtonBuyClick spends diamonds on it. The player holds one special weapon ID at a
 * time with a count up to 5, kept in GameDataManager as CurSpecialWeaponId and
 * CurSpecialWeaponNum.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ShopPanel : MonoBehaviour
{
    private GameObject MainCanvas;
    /// <summary>
    /// Found by a scene-wide path in Awake; its content receives the rows and is where
    /// ButtonItemClick finds them by index.
    /// </summary>
    private ScrollRect rect;
    [SerializeField]
    public GameObject Item;
    /// <summary>
    /// Selected weapon ID, set only by RefreshInfoView; empty until the first row is built.
    /// </summary>
    private string curSelectItemId = "";
    // Use this for initialization
    void Start()
    {
        InitScrollView();
    }

    private void Awake()
    {
        MainCanvas = GameObject.Find("Canvas");
        rect = GameObject.Find("ImgBG/GroupShopSV").GetComponent<ScrollRect>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitScrollView()
    {
        var specialWeapons = WeaponManager.Instance.SpecialWeapons;
        // Destroy takes effect at the end of the frame, so child indices stay valid while this
        // loop runs.
        for (int i = 0; i < rect.content.childCount; i++)
        {
            Destroy(rect.content.GetChild(i).gameObject);
        }
        transform.Find("ImgBG/GroupDesc/BtnBuy/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1047");
        transform.Find("ImgBG/GroupDesc/TextWarningTip").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1048");
        transform.Find("ImgBG/GroupDesc/TextMaxTip").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1049");
        for (int i = 0; i < specialWeapons.Count; i++)
        {
            GameObject row = Instantiate(Item);
            // Each entry carries an ID; prices and names are read later from
            // WeaponManager.allWeaponsDic by that ID.
            JsonData weapon = (JsonData)specialWeapons[i];
            var id = weapon["ID"].ToString();
            row.SetActive(true);
            // Assigning parent keeps world scale, so local scale is reset to 1 next.
            row.transform.parent = rect.content.transform;
            row.transform.localScale = new Vector3(1, 1, 1);
            var picPath = "uiassets/weapons/" + weapon["ID"];
            row.transform.Find("Gun").GetComponent<Image>().sprite = Resources.Load(picPath, typeof(Sprite)) as Sprite;
            // A per-iteration copy for the closure below, since the for loop variable is shared by
            // all listeners and would otherwise hold the final count.
            int temp = i;
            row.transform.Find("SelectImage").gameObject.SetActive(false);
            // The first row starts highlighted and fills the detail view.
            if (temp == 0)
            {
                RefreshInfoView(id);
                row.transform.Find("SelectImage").gameObject.SetActive(true);
            }
            row.GetComponent<Button>().onClick.AddListener(delegate () {
                ButtonItemClick(temp, id);
            }); //为按钮添加事件
        }
    }

    /// <summary>
    /// Shows one weapon's name, price, buy sprite and tips and records it as selected. The local
    /// named transform is the GroupDesc node, not the panel's own.
    /// </summary>
    private void RefreshInfoView(string id)
    {
        curSelectItemId = id;
        Transform transform = this.transform.Find("ImgBG/GroupDesc");
        transform.Find("TextWarningTip").gameObject.SetActive(false);
        transform.Find("TextMaxTip").gameObject.SetActive(false);
        // Warns when a different special weapon is already held, since buying replaces it.
        if (GameDataManager.Instance.CurSpecialWeaponId != "" && GameDataManager.Instance.CurSpecialWeaponId != id)
        {
            transform.Find("TextWarningTip").gameObject.SetActive(true);
        }
        transform.Find("TextName").GetComponent<Text>().text = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? WeaponManager.Instance.allWeaponsDic[id]["CNName"].ToString() : WeaponManager.Instance.allWeaponsDic[id]["Name"].ToString();
        transform.Find("TextPrice").GetComponent<Text>().text = WeaponManager.Instance.allWeaponsDic[id]["Diamond"].ToString();
        // The buy sprite reflects whether the Diamond price is within the player's diamonds.
        if (int.Parse(WeaponManager.Instance.allWeaponsDic[id]["Diamond"].ToString()) <= GameDataManager.Instance.Diamond)
        {

            transform.Find("BtnBuy").GetComponent<Image>().sprite = Resources.Load("uiassets/shop/shop_btn06", typeof(Sprite)) as Sprite;
        }
        else
        {
            transform.Find("BtnBuy").GetComponent<Image>().sprite = Resources.Load("uiassets/shop/shop_btn07", typeof(Sprite)) as Sprite;
        }
        // The limit tip appears once the held count of this same weapon reaches 5.
        if (GameDataManager.Instance.CurSpecialWeaponId.Equals(id) && GameDataManager.Instance.CurSpecialWeaponNum >= 5)
        {
            transform.Find("TextMaxTip").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 按钮购买
    /// </summary>
    public void ButtonBuyClick()
    {

        // Affordability is checked before the limit, so an unaffordable weapon at the limit gets
        // the message box instead.
        if (int.Parse(WeaponManager.Instance.allWeaponsDic[curSelectItemId]["Diamond"].ToString()) <= GameDataManager.Instance.Diamond)
        {
            // At the limit nothing is charged; refreshing shows the limit tip.
            if (GameDataManager.Instance.CurSpecialWeaponId.Equals(curSelectItemId) && GameDataManager.Instance.CurSpecialWeaponNum >= 5)
            {
                RefreshInfoView(curSelectItemId);
                return;
            }
            // Passes the price to CoinAndDiamondGroup with the "-" argument.
            CoinAndDiamondGroup.instance.RefreshDiamondData(int.Parse(WeaponManager.Instance.allWeaponsDic[curSelectItemId]["Diamond"].ToString()), "-", true);
            // Buying the held weapon adds one; buying another replaces it, e.g. holding 3 of A and
            // buying B leaves 1 of B.
            if (GameDataManager.Instance.CurSpecialWeaponId == curSelectItemId)
            {
                GameDataManager.Instance.CurSpecialWeaponNum += 1;
            }
            else
            {
                GameDataManager.Instance.CurSpecialWeaponId = curSelectItemId;
                GameDataManager.Instance.CurSpecialWeaponNum = 1;
            }
            // Refreshes after the count changes so the tips and buy sprite match the new state,
            // then saves and redraws the throw slot button.
            RefreshInfoView(curSelectItemId);
            GameDataManager.Instance.SaveData();
            MainCanvas.transform.Find("MenuPanel/BtnThrowSlot").GetComponent<ThrowSlot>().RefreshView();
        }
        else
        {
            MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1084");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/TextContent").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1091");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1086");
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").gameObject.SetActive(true);
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").gameObject.SetActive(true);
            // The message box is shared, so old listeners are removed before both buttons are
            // wired to close it.
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.RemoveAllListeners();
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnOK").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ButtonMessageBoxCancel();
            });
            MainCanvas.transform.Find("PanelMessage/MessageBox/ImageBG/BtnClose").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ButtonMessageBoxCancel();
            });
        }
    }
    private void ButtonMessageBoxCancel()
    {
        MainCanvas.transform.Find("PanelMessage/MessageBox").gameObject.SetActive(false);
    }
    public void ButtonItemClick(int index, string id)
    {
        // Reselecting the current weapon does nothing.
        if (curSelectItemId.Equals(id)) { return; }
        RectTransform trans = this.rect.content;
        Debug.Log("content " + trans.childCount);
        foreach (Transform node in trans)
        {
            node.Find("SelectImage").gameObject.SetActive(false);
        }
        // index is the row's build position, which matches its child index once the rows destroyed
        // in InitScrollView are gone.
        trans.GetChild(index).Find("SelectImage").gameObject.SetActive(true);
        RefreshInfoView(id);
    }

    public void ButtonCloseClick()
    {
        gameObject.SetActive(false);
    }
}
