/*
 * Drives an item a zombie throws at the player. ThrowToPlayer jump-tweens it forward along local
 * z. Arriving, being hit through Hurt, or crossing local z > 0 in Update each pick an effect by
 * name: gas bottles spawn a gas explosion with a collider listener, and blood bullets spawn a
 * blood burst. Crossing z > 0 also damages the player through the HUD and the police tape. Prefab
 * names must keep these substrings, because nothing else selects the behaviour.
 */
using UnityEngine;
using System.Collections;
using Assets;
using DG.Tweening;

public class ZombieThrowItemControl : MonoBehaviour {

    private bool isDestroy;
    HUD hudControl;
    PoliceTapeControl policeTapeControl;
    Camera gameCamera;

    // Use this for initialization
    void Start()
    {
        // Hurt and HurtPlayer reset the tag to Untagged, so anything that filters on this tag
        // stops matching once the item is spent.
        gameObject.tag = "ZombieThrowItem";
        hudControl = HUD.instance;
        // Both lookups need these exact objects in the scene at Start; otherwise GetComponent is
        // called on null and throws.
        policeTapeControl = GameObject.Find("PoliceTape").GetComponent<PoliceTapeControl>();
        gameCamera = GameObject.Find("Main Camera/GameCamera").GetComponent<Camera>();

        isDestroy = false;
    }

    public void ThrowToPlayer() {
        // Example: an item at local z = -60 jumps toward -10, while x and y land at 5 and 0.1 in
        // local space.
        float localPositon_z = this.transform.localPosition.z + 50;
        // The integer overload excludes its maximum, so the flight takes 5 to 9 whole seconds.
        float jumpTime = Random.Range(5, 10);

        transform.DOLocalJump(
            new Vector3(5.0f,0.1f, localPositon_z),
            7.0f,
            1,
            jumpTime
        ).SetEase(Ease.Linear).OnComplete(delegate()
        {
            //到达目标点播放动画
            if(gameObject.name.IndexOf("GasBottleRigidBody") != -1){
                Boom();
            }else if(gameObject.name.IndexOf("BloodBullet") != -1){
                BoomBlood();
            }
        });

    }

    public void Hurt() {
        gameObject.tag = "Untagged";
        // Prop_04 explodes only when hit, because arrival and Update check only the gas-bottle and
        // blood-bullet names.
        if (gameObject.name.IndexOf("GasBottleRigidBody") != -1 || gameObject.name.IndexOf("Prop_04") != -1)
        {
            Boom();
        }
        else if (gameObject.name.IndexOf("BloodBullet") != -1) {
            BoomBlood();
        }
    }

    public void BoomBlood() {
        RandBomb();
        // Destroy takes effect at the end of the frame, so zeroing the scale hides the item for
        // the rest of this frame.
        transform.localScale = Vector3.zero;
        Destroy(this.gameObject);
    }

    private void RandBomb() {
        GameObject boomObj = (GameObject)Instantiate(Resources.Load("effects/rawarts/common/effects_HeadShot_03"));
        // The effect has no parent, so setting its local position places it at the item's world
        // position.
        boomObj.transform.localPosition = this.transform.position;
        boomObj.AddComponent<destroySelf>();
        boomObj.GetComponent<destroySelf>().SetExtraWaitTime(5);
    }

	public void Boom () {
        GameObject boomObj = (GameObject)Instantiate(Resources.Load("effects/rawarts/common/effects_gas_03"));
        boomObj.name = "effects_gas";
	    boomObj.transform.localPosition = this.transform.position;
        boomObj.transform.localEulerAngles = new Vector3(0,0,0);

        boomObj.AddComponent<BulletColliderListen>().Type = BulletColliderListen.Mode.ZOMBIE_BOOM;

        // The chosen sound depends on the item: Prop_04 plays explosion-4, and every other item
        // plays explosion-3.
        if (gameObject.name.IndexOf("Prop_04") != -1)
        {
            SAudio.Instance().PlayEffect("explosion-4.ogg");
        }
        else {
            SAudio.Instance().PlayEffect("explosion-3.ogg");
        }
       
        boomObj.AddComponent<destroySelf>();
        Destroy(this.gameObject);

   }

    //此时丧尸投掷物件爆炸的碰撞对象还没有删除
    IEnumerator DestroyAfter(GameObject obj)
    {
        yield return new WaitForSeconds(2);
        ColliderTest.Instance.OnThrowItemDestroy(gameObject.GetInstanceID());
        Destroy(gameObject);
    }

    //玩家受伤
    private void HurtPlayer()
    {
        // The item needs a child named midPoint. Its viewport position (0 to 1) is scaled to
        // pixels: (0.5, 0.25) on a 1920x1080 screen gives (960, 270).
        Vector3 pos = gameCamera.WorldToViewportPoint(this.transform.Find("midPoint").position);
        Vector2 viewportPos = new Vector2(pos.x, pos.y);
        Vector2 screenPos = new Vector2(viewportPos.x * Screen.width, viewportPos.y * Screen.height);

        if (gameObject.name.IndexOf("GasBottleRigidBody") != -1)
        {
            HUD.instance.BrokenScreen(screenPos);
        }
        else {
            HUD.instance.SplashScreen();
        }


        Debug.Log("投掷伤害：" + transform.name);
        hudControl.RefreshLife(1, "-");
        policeTapeControl.PlayDamage();

        //播放完爆炸动画也要关闭
        gameObject.transform.localScale = Vector3.zero;
        gameObject.tag = "Untagged";

        // ColliderTest is told the instance id before Destroy so it can drop its record of this
        // item.
        ColliderTest.Instance.OnThrowItemDestroy(gameObject.GetInstanceID());
        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update () {
        // The isDestroy flag makes this run only once. Boom or BoomBlood calls Destroy first, but
        // HurtPlayer still runs in the same frame because destruction is deferred to the end of
        // the frame.
        if (transform.localPosition.z > 0 && !isDestroy)
        {
            isDestroy = true;

            if (gameObject.name.IndexOf("GasBottleRigidBody") != -1)
            {
                Boom();
            }
            else if (gameObject.name.IndexOf("BloodBullet") != -1)
            {
                BoomBlood();
            }

            HurtPlayer();
        }
	}


}
