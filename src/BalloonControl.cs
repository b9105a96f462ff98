/*
 * A balloon that carries a flying zombie found among its children and registers itself as a hit
 * part of that zombie through the base Init. There are two exits. Hurt drains hp, and on death it
 * drops loot, pops the balloon with Boom and reports the kill to ColliderTest. Fly detaches the
 * zombie and lets the balloon float upward. Both paths move objects out of a parent whose name
 * contains "Wave", tell the WaveControl on "zombiePanel" that a zombie died, and destroy the
 * balloon after 2 seconds.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Assets;


public class BalloonControl : SZombieMuscle
{
    private int hp;
    public Assets.SZombieFly parent_;
    private string flyType;

    private int tempId;
    private string tempName;

    void Start()
    {
        hp = 10;
        // This overwrites any parent_ set in the inspector, so Parent and Hurt see a zombie only
        // after Start has run.
        parent_ = GetComponentInChildren<Assets.SZombieFly>();
        tempId = parent_.gameObject.GetInstanceID();
        tempName = parent_.gameObject.name;
        Init(parent_ , gameObject);
     }

    // Update is called once per frame
    void Update()
    {
       
    }
    public override Assets.SZombie Parent
    {
        get
        {
            return parent_;
        }

    }

    public void SetType(string type_)
    {
        flyType = type_;
    }

    public override void Hurt(Weapon weapon)
    {
        // A "ZhuQingTing" balloon ignores all damage. Boom also returns early for it.
        if (flyType == "ZhuQingTing") return;
        if (parent_ == null) return;
        if (((Assets.SZombieFly)Parent).GetIsInvincible()) return;
        // Example: hp starts at 10 and weapon Atk is 4, so hp goes 6, 2, then -2, and the third
        // hit pops the balloon.
        hp = hp - weapon.Atk;
        if (hp <= 0)
        {
            // The zombie is looked up again among the children rather than through parent_. If it
            // has already been moved out, the array is empty and the loot and DeadCall are
            // skipped, but Boom still runs.
            Assets.SZombie[] zombiedead = transform.GetComponentsInChildren<Assets.SZombieFly>();
            if (zombiedead.Length != 0)
            {
                zombiedead[0].GetComponent<Assets.SZombieFly>().IsDead = true;
                CreateCoinAndDiamond(zombiedead[0].transform);
                zombiedead[0].GetComponent<Assets.SZombieFly>().DeadCall();
                
            }
            Boom();
            ColliderTest.Instance.OnEnemyDead(parent_.gameObject.GetInstanceID());
        }
    }

    public string GetZombieType()
    {
        return flyType;
    }
    

    public void Fly()
    {
        gameObject.tag = "Untagged";

        Assets.SZombie[] zombieFly = transform.GetComponentsInChildren<Assets.SZombieFly>();
        // With a "Wave" parent, the zombie goes up one level so it sits beside the wave container
        // instead of inside it.
        if (transform.parent.name.IndexOf("Wave")!=-1)
        {
            zombieFly[0].transform.SetParent(transform.parent.parent);
        }
        else
        {
            zombieFly[0].transform.SetParent(transform.parent);
        }
        // Colliders on every child that has a rigidbody are switched off, so the detached body
        // stops colliding.
        foreach (Rigidbody rigidbody in zombieFly[0].GetComponentsInChildren<Rigidbody>())
        {
            if (rigidbody.GetComponent<Collider>() != null)
            {
                rigidbody.GetComponent<Collider>().enabled = false;
            }
        }

        zombieFly[0].GetComponent<Assets.SZombieFly>().DeadCall();

        CreateCoinAndDiamond(zombieFly[0].transform);

        // This is a DOTween move to local Y 16 over 3 seconds. The 2-second DestroyAfter removes
        // the balloon before the tween completes.
        transform.DOLocalMoveY(16, 3);

        //计时销毁
        StartCoroutine(DestroyAfter());
        UnityEngine.GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
    }

    private void CreateCoinAndDiamond(Transform zombie)
    {
        // Coin count is the level halved and rounded up: level 5 gives 3, level 4 gives 2, level 1
        // gives 1.
        int coinNum = (int)Mathf.Ceil((float)GameDataManager.Instance.Level / 2);

        GameObject coin = (GameObject)(Instantiate(Resources.Load("props/Prop_01")));
        coin.transform.position = zombie.position;
        coin.GetComponent<CoinPrefabControl>().SetNumAndType(coinNum, "NormlKillCoin");


        // The integer Random.Range excludes its maximum, so the roll is 1 to 99 and 15 of those 99
        // values drop diamonds. The amount is 2 to 8.
        if (Random.Range(1,100) <= 15)
        {
            int diamondNum = Random.Range(2, 9);
            GameObject diamond = (GameObject)(Instantiate(Resources.Load("props/Prop_02")));
            diamond.transform.position = zombie.position;
            diamond.GetComponent<DiamondPrefabControl>().SetNumAndType(diamondNum, "Diamond");
        }
    }

    private void Boom()
    {
        gameObject.tag = "Untagged";
        // The tag is cleared before this return, so a "ZhuQingTing" balloon still loses its tag
        // but gets no effect or destruction.
        if (flyType == "ZhuQingTing") return;
        GameObject effectsBalloon = (GameObject)(Instantiate(Resources.Load("effects/rawarts/common/effects_balloon_01")));
        effectsBalloon.name = "effects_balloon";
        if (transform.parent.name.IndexOf("Wave") != -1)
        {
            effectsBalloon.transform.SetParent(transform.parent.parent);
        }
        else
        {
            effectsBalloon.transform.SetParent(transform.parent);
        }
        effectsBalloon.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 2, transform.localPosition.z);

        //自动销毁控制
        effectsBalloon.AddComponent<destroySelf>();

        // StartCoroutine runs DestroyAfter up to its first yield right away. The balloon is
        // therefore already reparented here, and the parent-name check further down sees its new
        // parent.
        StartCoroutine(DestroyAfter());

        transform.tag = "Untagged";
        SAudio.Instance().PlayEffect("balloon_break.ogg", 1,-1);

        Assets.SZombie[] zombieFly = transform.GetComponentsInChildren<Assets.SZombieFly>();
        if (zombieFly.Length!=0)
        {
            zombieFly[0].tag = "Untagged";
            zombieFly[0].transform.GetComponent<Assets.SZombieFly>().AddDrag();
            if (transform.parent.name.IndexOf("Wave") != -1)
            {
                zombieFly[0].transform.SetParent(transform.parent.parent);
            }
            else
            {
                zombieFly[0].transform.SetParent(transform.parent);
            }
            foreach (Rigidbody rigidbody in zombieFly[0].GetComponentsInChildren<Rigidbody>())
            {
                if (rigidbody.GetComponent<Collider>()!=null)
                {
                    rigidbody.GetComponent<Collider>().enabled = false;
                }
            }
        }
        // Hiding this child leaves the balloon object alive until DestroyAfter removes it.
        transform.Find("balloon/balloon1").gameObject.SetActive(false);
        UnityEngine.GameObject.Find("zombiePanel").GetComponent<WaveControl>().ZombieDead();
    }


    private IEnumerator DestroyAfter()
    {
        // This reparent happens synchronously when the coroutine starts, and destruction follows 2
        // seconds later.
        if (transform.parent.name.IndexOf("Wave") != -1)
        {
            transform.SetParent(transform.parent.parent);
        }
        yield return new WaitForSeconds(2.0f); 
        Destroy(this.gameObject);
    }
}
