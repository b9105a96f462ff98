/*
 * Routes run, head and hurt calls to one of three zombie behaviours. Each SetZombieControl
 * overload records its behaviour and sets actorType, and every later call branches on actorType.
 * Flying zombies also get a drop: the behaviour and the parent's NavMeshAgent are switched off,
 * and the parent is tweened 20 units down. Both are switched back on and the run starts only if
 * the zombie is still alive.
 */
using UnityEngine;
using Assets;
using UnityEngine.AI;
using DG.Tweening;

public class ZombieControl : MonoBehaviour {

    //根据类型定义
    private SZombie zombieControl_;
    private SZombieFly zombieControlFly_;
    private SZombieBomb zombieControlBomb_;

    private ActorType actorType;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The most recent overload wins: it changes actorType but leaves references from earlier calls
    /// in place.
    /// </summary>
    public void SetZombieControl(SZombie control)
    {
        zombieControl_ = control;
        actorType = ActorType.Normal;
    }

    public void SetZombieControl(SZombieFly control)
    {
        zombieControlFly_ = control;
        actorType = ActorType.Fly;
    }

    public void SetZombieControl(SZombieBomb control)
    {
        zombieControlBomb_ = control;
        actorType = ActorType.Bomb;
    }

    //开始跑
    public void StartRun() {
        if (actorType == ActorType.Normal)
        {
            zombieControl_.StartRun();
        }
        else if (actorType == ActorType.Fly)
        {
            // The agent is disabled so it does not drive the parent's transform while the tween
            // moves it.
            zombieControlFly_.enabled = false;
            zombieControlFly_.transform.parent.GetComponent<NavMeshAgent>().enabled = false;
            // The drop lasts 0.5 to 1.5 seconds.
            float duration = Random.Range(0.5f, 1.5f);

            // Example: a parent at y = 25 with a drawn duration of 1.0 reaches y = 5 after one
            // second.
            float destY = zombieControlFly_.transform.parent.position.y - 20.0f;
            zombieControlFly_.transform.parent.DOMoveY(destY, duration).OnComplete(delegate()
            {
                // The zombie can die during the drop; in that case it is left disabled instead of
                // being restarted.
                if (!zombieControlFly_.IsDead)
                {
                    zombieControlFly_.enabled = true;
                    zombieControlFly_.transform.parent.GetComponent<NavMeshAgent>().enabled = true;
                    zombieControlFly_.StartRun();
                }
            });

        }
        else if (actorType == ActorType.Bomb) {
            zombieControlBomb_.StartRun();
        }
    }

    //初始化头信息
    public void SetHead(GameObject headObj) {
        // Called by ZombieBody on the head joint, so SetZombieControl must already have run by
        // then.
        if (actorType == ActorType.Normal)
        {
            zombieControl_.SetHead(headObj);
        }
        else if (actorType == ActorType.Fly) {
            zombieControlFly_.SetHead(headObj);
        }
        else if (actorType == ActorType.Bomb)
        {
            zombieControlBomb_.SetHead(headObj);
        }
    }

    //受击
    public void Hurt(int atk,SZombieMuscle zm) {
        if (actorType == ActorType.Normal)
        {
            zombieControl_.Hurt(atk, zm);
        }
        else if (actorType == ActorType.Fly) {
            zombieControlFly_.Hurt(atk, zm);
        }
        else if (actorType == ActorType.Bomb)
        {
            zombieControlBomb_.Hurt(atk, zm);
        }
    }
}
