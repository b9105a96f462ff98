/*
 * A dropped diamond that flies to the HUD diamond icon and credits its amount, using the same lerp
 * and arrival rules as the coin pickup. Unlike the coin, Start always schedules movement after a
 * random 1–3 second delay. On arrival, num and coinType go to HUD.RefreshDropGoods and the object
 * destroys itself. SetNumAndType only needs to run before arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiamondPrefabControl : MonoBehaviour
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

        targetPos = UnityEngine.GameObject.Find("Main Camera/GameCamera/Canvas/CoinAndDiamondGroup/DiamondGroup/ImgIcon").transform.position;
        targetCamera = UnityEngine.GameObject.Find("Main Camera/GameCamera").GetComponent<Camera>();
        firstPos = transform.position;
        // No name check here, so every diamond starts moving on its own.
        StartCoroutine(MoveToUI());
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
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.gameObject.GetComponent<RectTransform>(), targetPos, targetCamera, out retPos);


            transform.position = Vector3.Lerp(firstPos, retPos, lerpRate);
            // The rate clamps at 1 after 13 steps of 0.08, so arrival is at most about 14 frames
            // away.
            lerpRate += 0.08f;
            if (lerpRate > 1)
            {
                lerpRate = 1;
            }
            if (Vector3.Distance(transform.position, retPos) < 0.5f || DiamondMoveToPanel())
            {
                canMove = false;
                HUD.instance.RefreshDropGoods(num, coinType);
                Destroy(gameObject);
            }
        }


    }

    private bool DiamondMoveToPanel()
    {
        Vector3 viewPortPoint = targetCamera.WorldToViewportPoint(transform.position);
        Vector2 presentPoint = new Vector2(viewPortPoint.x * Screen.width, viewPortPoint.y * Screen.height);

        // The check is the same as the coin's: screen y at or above the icon, and x at most 200
        // beyond it in absolute value, or anywhere left of it.
        if (presentPoint.y >= targetPos.y && Mathf.Abs(presentPoint.x) - Mathf.Abs(targetPos.x) <= 200)
        {
            return true;
        }
        return false;
    }

    private IEnumerator MoveToUI()
    {
        int waitTime = Random.Range(1, 4);
        yield return new WaitForSeconds(waitTime);
        canMove = true;
    }

  
}
