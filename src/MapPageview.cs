/*
 * Turns a horizontal ScrollRect into a paged map selector with one page per scene in
 * SceneInfoManager.Instance.sceneDataArr. Start builds the pages and precomputes each page's
 * normalized scroll position in posList, then RefreshPanel jumps to the map matching the player's
 * level. The arrow buttons and pageTo snap straight to a position, while a finished drag picks the
 * nearest page and Update eases toward it. Every page change goes through SetPageIndex, which
 * updates the arrows and calls RefreshPanelForIndex to show the map name, unlock text, start
 * button or clear overlay and to store the selected scene name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
public class MapPageview : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

    private ScrollRect rect;
    /// <summary>
    /// Normalized horizontal position of each page, index-aligned with sceneDataArr; empty until
    /// Start fills it.
    /// </summary>
    private List<float> posList = new List<float>();
    /// <summary>
    /// -1 means no page is selected, so the next SetPageIndex call always refreshes.
    /// </summary>
    private int currentPageIndex = -1;
    /// <summary>
    /// True while no eased snap is running; OnEndDrag clears it and Update sets it again once the
    /// lerp factor reaches 1.
    /// </summary>
    private bool stopMove = true;
    /// <summary>
    /// Speed of the snap: the lerp factor is elapsed time multiplied by this value, so with 4 the
    /// snap finishes after 0.25 seconds.
    /// </summary>
    public float smooting = 4f;
    private float targethorizontal;
    private bool isDrag;
    /// <summary>
    /// 拖拽的时候需要用的参数1
    /// </summary>
    public float sensitivity = 0;
    /// <summary>
    /// 拖拽的时候需要用的参数2
    /// </summary>
    private float startTime;
    /// <summary>
    /// 拖拽的时候需要用的参数3
    /// </summary>
    private float startDragHorizontal;

    [SerializeField]
    public GameObject Item;
    [SerializeField]
    public Text MapName;
    [SerializeField]
    public Text MapUnLockLevel;
    [SerializeField]
    public GameObject ButtonStartGame;

    GameObject MainCanvas;

    void Awake()
    {
       
    }
    // Use this for initialization
    void Start()
    {
        MainCanvas = GameObject.Find("Canvas");
        rect = GetComponent<ScrollRect>();
        InitScrollview();
        float width = GetComponent<RectTransform>().rect.width;
        float height = GetComponent<RectTransform>().rect.height;
        float offsetWidth = rect.content.rect.width - width;//实际滑动的长度

        for (int i = 0; i < rect.content.transform.childCount; i++)
        {
            // Page i sits at i * pageWidth / scrollable length, using the first child's width for
            // every page; e.g. three 500-wide pages in a 500-wide view give 0, 0.5 and 1.
            posList.Add((rect.content.transform.GetChild(0).transform.GetComponent<RectTransform>().rect.width * i) / offsetWidth); //横排
        }


        // Must run after posList is filled, because pageTo ignores indices outside posList.
        RefreshPanel();
    }

    public void RefreshPanel()
    {
       

        // Defaults to the first page, then jumps to the first map whose unlock and clear range
        // contains the player's level. The page is reset first so its labels are refilled even
        // when it stays the same (after a language change).
        currentPageIndex = -1;
        pageTo(0);
        // The first map whose UnlockLevel to ClearLevel range contains the player's level wins; if
        // none matches, page 0 set above stays selected.
        for (int i = 0; i < SceneInfoManager.Instance.sceneDataArr.Count; ++i)
        {
            JsonData nowdata = (JsonData)SceneInfoManager.Instance.sceneDataArr[i];
            int index = i;
            Debug.Log(" map "+ index + " UnlockLevel " + int.Parse(nowdata["UnlockLevel"].ToString()) + " clear " + int.Parse(nowdata["ClearLevel"].ToString())+" name "+ nowdata["SceneName"].ToString());
            if (GameDataManager.Instance.Level >= int.Parse(nowdata["UnlockLevel"].ToString()) && GameDataManager.Instance.Level <= int.Parse(nowdata["ClearLevel"].ToString()))
            {               
                pageTo(index);
                break;
            }
        }

        transform.parent.Find("BtnPlay/TextPlay").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1001");
    }

    private void InitScrollview()
    {
        ArrayList scenes = SceneInfoManager.Instance.sceneDataArr;
        for (int i = 0; i < scenes.Count; i++)
        {
            GameObject showItem = GameObject.Instantiate(Item);
            // Pages are appended to the content in scene order, so child i corresponds to scene i.
            showItem.transform.parent = rect.content.transform;//拖动界面的面板
            showItem.transform.localScale = new Vector3(1,1,1);
            JsonData nowdata = (JsonData)scenes[i];
            string urlstr = "uiassets/main/maps/" + nowdata["ShowIconName"];
            showItem.transform.Find("Image").GetComponent<Image>().sprite = (Sprite)Resources.Load(urlstr, typeof(Sprite));
            showItem.transform.Find("Image").GetComponent<Image>().color = new Color(255f, 255f, 255f);

            // Lock and Clear start hidden; a map above the player's level then shows Lock and has
            // its image darkened.
            showItem.transform.Find("Lock").gameObject.SetActive(false);
            showItem.transform.Find("Clear").gameObject.SetActive(false);
            if (GameDataManager.Instance.Level < int.Parse(nowdata["UnlockLevel"].ToString()))
            {
                showItem.transform.Find("Lock").gameObject.SetActive(true);
                showItem.transform.Find("Image").GetComponent<Image>().color = new Color(60f/255, 60f / 255, 60f/255);
            }

            showItem.SetActive(true);
        }
        var itemCount = rect.content.transform.childCount;
        // Content width is the page count times the first page's width plus the layout's left and
        // right padding, so all pages are assumed to share that width.
        float width = itemCount * rect.content.transform.GetChild(0).transform.GetComponent<RectTransform>().rect.width + rect.content.GetComponent<HorizontalLayoutGroup>().padding.left + rect.content.GetComponent<HorizontalLayoutGroup>().padding.right;
        rect.content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width, rect.content.transform.GetComponent<RectTransform>().rect.height);

    }

    void Update()
    {
        // Eases only after a drag ends and never while the user is dragging. Lerping from the
        // current position each frame slows the movement near the target, and once t reaches 1 it
        // lands exactly on it.
        if (!isDrag && !stopMove)
        {
            startTime += Time.deltaTime;
            float t = startTime * smooting;
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, t);
            if (t >= 1)
                stopMove = true;
        }
    }

    public void pageTo(int index)
    {
        Debug.Log(" map " + GameDataManager.Instance.Level + " index " + index);
        // pageTo jumps immediately with no easing; out-of-range indices only log a warning.
        if (index >= 0 && index < posList.Count)
        {
            rect.horizontalNormalizedPosition = posList[index];
            SetPageIndex(index);
        }
        else
        {
            Debug.LogWarning("页码不存在");
        }
    }

    private void SetPageIndex(int index)
    {
        // Skips all UI work when the page is unchanged.
        if (currentPageIndex != index)
        {
            currentPageIndex = index;
            // The left arrow is hidden on the first page and the right arrow on the last.
            transform.parent.Find("BtnLeft").gameObject.SetActive(index == 0 ? false : true);
            transform.parent.Find("BtnRight").gameObject.SetActive(index == posList.Count-1 ? false : true);
            RefreshPanelForIndex(index);
        }
    }

    /// <summary>
    /// Replaces only the first "{0}" in str with datas, e.g. "Level {0}" with "5" gives "Level 5";
    /// str must contain "{0}", since its position feeds Substring.
    /// </summary>
    private string FormatStr(string str, string datas)
    {
      
        int index = str.IndexOf("{0}");
        str = str.Substring(0, index) + datas + str.Substring(index + 3);
        return str;
        
    }

    private void RefreshPanelForIndex(int index)
    {
        JsonData nowdata = (JsonData)SceneInfoManager.Instance.sceneDataArr[index];

        // Publishes the visible page's scene name as GameDataManager's current selection.
        GameDataManager.Instance.CurSelectSceneName = nowdata["SceneName"].ToString();
        MapName.text = GameDataManager.Instance.LanguageSelect == LanguageType.CN ? nowdata["CNShowName"].ToString() : nowdata["ShowName"].ToString();

        string unlocklevel = LanguageManager.Instance.GetStringForId("1007");
        MapUnLockLevel.text = FormatStr(unlocklevel, nowdata["UnlockLevel"].ToString());
      
        // Resets to the playable state, then two checks override it. Below UnlockLevel shows the
        // unlock text and hides Start; above ClearLevel hides both and shows the Clear overlay,
        // and being checked second it wins if both held.
        MainCanvas.transform.Find("MenuPanel/Clear").gameObject.SetActive(false);
        ButtonStartGame.SetActive(true);
        MapUnLockLevel.gameObject.SetActive(false);
        if (GameDataManager.Instance.Level < int.Parse(nowdata["UnlockLevel"].ToString()))
        {
            MapUnLockLevel.gameObject.SetActive(true);
            ButtonStartGame.SetActive(false);
        }

        if (GameDataManager.Instance.Level > int.Parse(nowdata["ClearLevel"].ToString()))
        {
            MapUnLockLevel.gameObject.SetActive(false);
            ButtonStartGame.SetActive(false);
            MainCanvas.transform.Find("MenuPanel/Clear").gameObject.SetActive(true);
            MainCanvas.transform.Find("MenuPanel/Clear/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1008");
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        // The start position lets OnEndDrag measure how far and which way the user swiped; isDrag
        // also pauses Update's easing.
        startDragHorizontal = rect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// 拖拽结束自动找到合适的页码靠近
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {

        float posX = rect.horizontalNormalizedPosition;

        // Extrapolates the swipe by sensitivity, e.g. start 0.2, end 0.3 and sensitivity 2 give
        // 0.3 + 0.1 * 2 = 0.5, then clamps the result to 0..1; with the default of 0 the current
        // position is used as is.
        posX += ((posX - startDragHorizontal) * sensitivity);
        posX = posX < 1 ? posX : 1;
        posX = posX > 0 ? posX : 0;
        // Linear search for the page position closest to posX, which needs at least one page. On a
        // tie the lower index is kept, because only a strictly smaller offset replaces it.
        int index = 0;
        float offset = Mathf.Abs(posList[index] - posX);
        for (int i = 1; i < posList.Count; i++)
        {
            float offsetTemp = Mathf.Abs(posList[i] - posX);
            if (offsetTemp < offset)
            {
                index = i;
                offset = offsetTemp;
            }
        }
        // Page labels update right away, before the scroll animation; resetting startTime and
        // clearing stopMove then starts Update's easing toward targethorizontal.
        SetPageIndex(index);
        targethorizontal = posList[index];
        isDrag = false;
        startTime = 0;
        stopMove = false;

    }

    public void ButtonLeftClick()
    {
        // Steps back one page and clamps at 0, so pressing on the first page re-targets the same
        // page and SetPageIndex ignores it.
        int index = currentPageIndex - 1;
        if (index < 0)
        {
            index = 0;
        }
        pageTo(index);
    }

    public void ButtonRightClick()
    {
        // Steps forward one page and clamps at the last one, so pressing there only re-snaps the
        // scroll position.
        int index = currentPageIndex + 1;
        if (index >= posList.Count)
        {
            index = posList.Count - 1;
        }
        pageTo(index);
    }
}
