/*
 * Shows the current special weapon on a single button with its icon and remaining count, and
 * reacts to clicks: in MainScene it opens the shop panel, and in other scenes it uses or equips
 * the item. RefreshView rereads GameDataManager, so the view changes only when it is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts.Mobile;

public class ThrowSlot : MonoBehaviour
{
    private GameObject MainCanvas;
    // Start is called before the first frame update
    void Start()
    {
        MainCanvas = GameObject.Find("Canvas");


        RefreshView();
    }

    private void Awake()
    {
        
    }

    /// <summary>
    /// With no id set, the icon and count are hidden. Otherwise the icon is loaded from
    /// uiassets/weapons by id and the count is shown as X followed by the number, for example X3.
    /// ImgBack is hidden in both cases.
    /// </summary>
    public void RefreshView()
    {
        if (GameDataManager.Instance.CurSpecialWeaponId == "")
        {
            transform.Find("ImgBack").gameObject.SetActive(false);
            transform.Find("ImgIcon").gameObject.SetActive(false);
            transform.Find("TextRemain").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("ImgBack").gameObject.SetActive(false);
            transform.Find("ImgIcon").gameObject.SetActive(true);
            transform.Find("TextRemain").gameObject.SetActive(true);
            string curId = GameDataManager.Instance.CurSpecialWeaponId;
            string weaponIconStr = "uiassets/weapons/" + curId;
            transform.Find("ImgIcon").GetComponent<Image>().sprite = Resources.Load(weaponIconStr, typeof(Sprite)) as Sprite;
            transform.Find("TextRemain").GetComponent<Text>().text = "X" + GameDataManager.Instance.CurSpecialWeaponNum;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// In any scene but MainScene the item is used only when its id is not null and the count is
    /// above zero.
    /// </summary>
    public void ButtonThrowSlotClick()
    {
        Scene currentScene = SceneManager.GetActiveScene();
        if (currentScene.name == "MainScene")
        {
            MainCanvas.transform.Find("ShopPanel").gameObject.SetActive(true);
        }
        else
        {
            if (GameDataManager.Instance.CurSpecialWeaponId!=null && GameDataManager.Instance.CurSpecialWeaponNum>0)
            {
                // Item 1098 is consumed and adds 5 lives. Item 1099 triggers PlaneBoom
                // and is then consumed. Any other id is equipped as a weapon rather than consumed
                // here.
                if (GameDataManager.Instance.CurSpecialWeaponId=="1098")
                {
                    WeaponManager.Instance.UsedSpecialWeapon(GameDataManager.Instance.CurSpecialWeaponId);
                    HUD.instance.RefreshLife(5, "+");
                }
                else if (GameDataManager.Instance.CurSpecialWeaponId == "1099")
                {
                    
                    PlaneControl.PlaneBoom();
                    WeaponManager.Instance.UsedSpecialWeapon(GameDataManager.Instance.CurSpecialWeaponId);
                }
                else
                {
                    Weapon.ChangeWeapon(GameDataManager.Instance.CurSpecialWeaponId);
                }
            }
        }
    }
}
