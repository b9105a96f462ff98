/*
 * Raises a fence object with its zhuzi child shown, and lowers it again, using DOTween moves on
 * local y.
 */
using UnityEngine;
using DG.Tweening;

public class FenceItemControl : MonoBehaviour {

    private Vector3 originPos;
    private float durTime;
	// Use this for initialization
	void Start () {
        originPos = new Vector3(5.37f,-0.19f,-21.35f);
        durTime = -1;
    }

    public void Show(){
        Debug.Log("show");
        Debug.Log("zhuzi:" + transform.Find("zhuzi"));
        transform.Find("zhuzi").gameObject.SetActive(true);
        if (transform.localPosition.y != 1.33f){
            transform.DOLocalMoveY(1.33f,0.5f).SetEase(Ease.Linear);
        }
        durTime = 60.0f;
    }

    public void Hide(){
        // When the 0.5 s lowering tween completes, the child is hidden and localPosition is reset
        // to the fixed originPos set in Start.
        transform.DOLocalMoveY(-0.19f, 0.5f).SetEase(Ease.Linear).OnComplete(()=>{
            transform.Find("zhuzi").gameObject.SetActive(false);
            transform.localPosition = originPos;
        });
    }
	
	// Update is called once per frame
	void Update () {
        
	}
}
