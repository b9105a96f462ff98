/*
 * A dropped coin that flies to the HUD coin icon and credits its amount. Start caches the icon
 * position and the camera. Objects whose name contains "Prop_01" begin moving after a 1–3 second
 * delay, and others wait for StartMove. Update lerps toward the icon, and on arrival passes num
 * and coinType to HUD.RefreshDropGoods and destroys the coin. num and coinType are read only on
 * arrival, so SetNumAndType may be called any time before then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinPrefabControl : MonoBehaviour
{
    private Vector3 targetPos;

    private string coinType;
    private int num = 0;
    private bool canMove = false;
    private float lerpRate = 0;
    Vector3 retPos;
    private Camera targetCamera;
    private Vector3 firstPos;

    // Start is called before the first frame update
    void Start()
    {
        lerpRate = 0;
        canMove = false;

        targetPos = UnityEngine.GameObject.Find("Main Camera/GameCamera/Canvas/CoinAndDiamondGroup/CoinGroup/ImgIcon").transform.position;
        targetCamera = UnityEngine.GameObject.Find("Main Camera/GameCamera").GetComponent<Camera>();
        firstPos = transform.position;
        // Instantiate names clones like "Prop_01(Clone)", so coins spawned from props/Prop_01 pass
        // this test.
        if (gameObject.name.IndexOf("Prop_01") != -1)
        {
            StartCoroutine(MoveToUI());
        }
    }

    public void SetNumAndType(int num_, string type)
    {
        num = num_;
        coinType = type;
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove == true)
        {
            // targetPos is passed as a screen point and projected onto the plane of this object's
            // RectTransform. It is recomputed each frame.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.gameObject.GetComponent<RectTransform>(), targetPos, targetCamera, out retPos);


            transform.position = Vector3.Lerp(firstPos, retPos, lerpRate);
            // The rate rises by 0.08 per frame and is clamped at 1 after the 13th step. The coin
            // reaches retPos about 14 frames after movement starts, however long that takes in
            // time.
            lerpRate += 0.08f;
            if (lerpRate > 1)
            {
                lerpRate = 1;
            }
            if (Vector3.Distance(transform.position, retPos) < 0.5f || CoinMoveToPanel())
            {
                canMove = false;
                HUD.instance.RefreshDropGoods(num, coinType);
                Destroy(gameObject);
            }
        }


    }

    private bool CoinMoveToPanel()
    {
        Vector3 viewPortPoint = targetCamera.WorldToViewportPoint(transform.position);
        Vector2 presentPoint = new Vector2(viewPortPoint.x * Screen.width, viewPortPoint.y * Screen.height);

        // The x test compares absolute values, so it passes for any x up to 200 right of the
        // target, including anywhere to its left.
        if (presentPoint.y >= targetPos.y && Mathf.Abs(presentPoint.x)-Mathf.Abs(targetPos.x) <= 200)
        {
            return true;
        }
        return false;
    }

    private IEnumerator MoveToUI()
    {

        // The integer range excludes 4, so the wait is 1, 2 or 3 seconds.
        int waitTime = UnityEngine.Random.Range(1, 4);
        yield return new WaitForSeconds(waitTime);
        canMove = true;
    }

    public void SetCoinPos(Vector2 pos)
    {
        if (targetCamera == null)
        {
            targetCamera = UnityEngine.GameObject.Find("Main Camera/GameCamera").GetComponent<Camera>();
        }
        transform.position = targetCamera.ScreenToWorldPoint(pos);
        transform.position = new Vector3(transform.position.x, transform.position.y, -12.0f);
        Vector3 worldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.gameObject.GetComponent<RectTransform>(), pos, targetCamera, out worldPos);
        transform.position = worldPos;
    }

    public void Init(int coinNum, Vector3 pos)
    {
        // Init does not start movement. The caller needs StartMove unless the name contains
        // "Prop_01". The z of pos is dropped when it becomes a Vector2.
        SetNumAndType(coinNum, "HeadKillCoin");
        SetCoinPos(pos);
    }

    public void StartMove()
    {
        canMove = true;
    }
}
