/*
 * Controls a dropped pickup: it stays untagged until it lands, then becomes collectable, and when
 * collected it flies toward a fixed canvas point, reports its id through a callback and destroys
 * itself. Start caches the target point and camera and starts SetTag. GetItem starts the flight
 * only once, and DestroyAfter notifies ColliderTest before destroying the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropItemControl : MonoBehaviour {

    private int id;
    private Vector3 targetPos;
    private bool canMove;
    private float lerpRate;

    private Vector3 retPos;
    private Camera targetCamera;

    private Vector3 firstPos;
    private float updateSpeed;

	// Use this for initialization
	void Start () {
        // The item stays untagged until NearGround holds and a further 0.1 s has passed; SetTag
        // then tags items whose name contains Prop_04 as ZombieThrowItem.
        gameObject.tag = "Untagged";
        StartCoroutine(SetTag());
        lerpRate = 0.0f;
        updateSpeed = 0.0f;
        

        targetPos = GameObject.Find("Main Camera/GameCamera/Canvas/outOfScreenPoint").transform.position;
        targetCamera = GameObject.Find("Main Camera/GameCamera").GetComponent<Camera>();
        firstPos = transform.position;
    }
	
	// Update is called once per frame
	void Update () {
        
	}

    private IEnumerator SetTag() {
        yield return new WaitUntil(NearGround);
        yield return new WaitForSeconds(0.1f);

        gameObject.tag = "DropItem";
        if (gameObject.name.IndexOf("Prop_04") != -1) {
            gameObject.tag = "ZombieThrowItem";
        }
    }

    /// <summary>
    /// Uses the panelBottom child's local y when that child exists, and the object's own local y
    /// otherwise; either one counts as grounded below 1.
    /// </summary>
    private bool NearGround() {
        if (transform.Find("panelBottom") != null) {
            return transform.Find("panelBottom").localPosition.y < 1.0f;
        }
        return transform.localPosition.y < 1;
    }


    public void SetItemId(int id_) {
        id = id_;

        // Start and SetTag also assign the tag, so a later assignment there can replace the one
        // made here.
        if (id == 10000) {
            gameObject.tag = "ZombieThrowItem";
        }
    }

    public void GetItem(Action<int> Callback)
    {
        // Once canMove is set, repeat calls do nothing. Clearing the tag removes the item from any
        // lookup by tag, except for id 10000, which keeps its tag.
        if (canMove) return;
        canMove = true;
        if (id != 10000){
            gameObject.tag = "Untagged";
        }


        StartCoroutine(MoveItemOutToScreen(Callback));
    }
    

    private IEnumerator MoveItemOutToScreen(Action<int> Callback) {
        lerpRate = 0.0f;
        firstPos = transform.position;
        do {
            // Each frame, this converts targetPos again to a world point on this item's rect
            // plane, lerps from the start position, and raises lerpRate by updateSpeed, which
            // grows by 0.005 per frame up to 0.08. Starting from 0, lerpRate reaches 0.68 after 17
            // frames and 1 four frames later.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.gameObject.GetComponent<RectTransform>(),
                                                                    targetPos,
                                                                    targetCamera,
                                                                    out retPos);
            transform.position = Vector3.Lerp(firstPos, retPos, lerpRate);
            lerpRate += updateSpeed;
            updateSpeed += 0.005f;
            if(updateSpeed > 0.08f){
                updateSpeed = 0.08f;
            }
            if(lerpRate > 1.0f){
                lerpRate = 1.0f;
            }
            // Within 0.5 units, the callback receives the id once and destruction is scheduled;
            // the loop condition then ends the coroutine.
            if(Vector3.Distance(transform.position, retPos) < 0.5f){
                Callback(id);
                StartCoroutine(DestroyAfter());
            }

            yield return new WaitForEndOfFrame();
        } while (Vector3.Distance(transform.position, retPos) >= 0.5f);
    }

    private IEnumerator DestroyAfter()
    {
        yield return new WaitForEndOfFrame();

        ColliderTest.Instance.OnDropItemDestroy(this.gameObject.GetInstanceID());
        Destroy(this.gameObject);
    }
}
