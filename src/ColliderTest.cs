/*
 * Tracks what is inside this object's trigger volume: enemy and balloon colliders grouped by their
 * parent root, plus at most one drop item and one throw item. OnTriggerEnter records each enemy
 * part under its root's instance ID along with the real time it entered, and OnTriggerExit removes
 * that part, dropping the root once it has no parts left. isTakeAim stays true while any root is
 * tracked. GetTargetMuscle picks the root with the largest local z and returns its most recently
 * entered part. OnEnemyDead and the two destroy callbacks let other code remove entries by ID.
 */
using System.Collections.Generic;
using Assets;
using UnityEngine;

public class ColliderTest : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null before that; if several instances start, the last one wins.
    /// </summary>
    public static ColliderTest Instance;

    private bool isTakeAim = false;

    public bool IsTakeAim
    {
        get { return isTakeAim; }
    }

    /// <summary>
    /// One enemy root and its parts in the trigger; list and timeList share the same keys, which
    /// are collider GameObject instance IDs.
    /// </summary>
    public class Target
    {
        public Transform root;
        public Dictionary<int, SZombieMuscle> list = new Dictionary<int, SZombieMuscle>();
        public Dictionary<int, float> timeList = new Dictionary<int, float>();

        public Target(Transform root)
        {
            this.root = root;
        }
    }

    /// <summary>
    /// Keyed by the instance ID of each part's Parent GameObject.
    /// </summary>
    private Dictionary<int, Target> targets = new Dictionary<int, Target>();

    /// <summary>
    /// Only one item of each kind is held at a time; an id of 0 with a null control means the slot
    /// is empty.
    /// </summary>
    private ItemTarget<DropItemControl> itemTarget = new ItemTarget<DropItemControl>();
    private ItemTarget<ZombieThrowItemControl> throwItemTarget = new ItemTarget<ZombieThrowItemControl>();

    public class ItemTarget<T> where T : MonoBehaviour
    {
        public int id;
        public T control;

        public void Clear()
        {
            id = 0;
            control = null;
        }
    }


    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// Removes the root and clears isTakeAim if no roots remain, then notifies AimControl whether
    /// or not the id was tracked.
    /// </summary>
    public void OnEnemyDead(int id)
    {
        if (targets.ContainsKey(id))
        {
            targets.Remove(id);

            if (targets.Count == 0)
            {
                isTakeAim = false;
            }
        }

        AimControl.Instance.OnEnemyDead();
    }

    public void OnDropItemDestroy(int id)
    {
        if (this.itemTarget.id == id)
        {
            this.itemTarget.Clear();
        }
    }

    public void OnThrowItemDestroy(int id)
    {
        if (throwItemTarget.id == id)
        {
            throwItemTarget.Clear();
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (IsEnemyCollider(collider))
        {
            var child_id = collider.gameObject.GetInstanceID();
            var target = GetSZombieMuscle(collider);
            var root = target.Parent.gameObject;
            var id = root.GetInstanceID();

            if (targets.ContainsKey(id))
            {
                var value = targets[id];
                // A part that enters again while it is still tracked keeps its original entry
                // time.
                if (!value.list.ContainsKey(child_id))
                {
                    value.list[child_id] = target;
                    value.timeList[child_id] = Time.realtimeSinceStartup;
                }
            }
            else
            {
                var value = new Target(target.Parent.transform);
                value.list[child_id] = target;
                value.timeList[child_id] = Time.realtimeSinceStartup;
                targets[id] = value;
            }

            isTakeAim = true;
        }

        // The first item to enter fills the slot; later items are ignored until it is cleared.
        if (collider.tag == "DropItem" && itemTarget.control == null)
        {
            itemTarget.id = collider.gameObject.GetInstanceID();
            itemTarget.control = collider.transform.GetComponent<DropItemControl>();
        }

        if (collider.tag == "ZombieThrowItem" && throwItemTarget.control == null)
        {
            throwItemTarget.id = collider.gameObject.GetInstanceID();
            throwItemTarget.control = collider.transform.GetComponent<ZombieThrowItemControl>();
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (IsEnemyCollider(collider))
        {
            var child_id = collider.gameObject.GetInstanceID();
            var target = GetSZombieMuscle(collider);
            var root = target.Parent.gameObject;
            var id = root.GetInstanceID();

            if (targets.ContainsKey(id))
            {
                var value = targets[id];
                if (value.list.ContainsKey(child_id))
                {
                    value.list.Remove(child_id);
                    value.timeList.Remove(child_id);
                    if (value.list.Count == 0)
                    {
                        targets.Remove(id);
                    }
                }
            }

            // This check runs even when the root was not tracked, so the flag still matches an
            // empty table.
            if (targets.Count == 0)
            {
                isTakeAim = false;
            }
        }

        // The slot is cleared only when the collider that leaves is the tracked one; other items
        // leaving change nothing.
        if (collider.tag == "DropItem" && itemTarget.control != null && itemTarget.id == collider.gameObject.GetInstanceID())
        {
            this.itemTarget.Clear();
        }

        if (collider.tag == "ZombieThrowItem" && throwItemTarget.control != null && throwItemTarget.id == collider.gameObject.GetInstanceID())
        {
            this.throwItemTarget.Clear();
        }
    }

    public SZombieMuscle GetTargetMuscle()
    {
        if (!isTakeAim)
            return null;

        if (targets.Count == 0)
        {
            return null;
        }

        // The largest root localPosition.z wins. For example, with z values of 2 and 5, the root
        // at 5 is chosen; on a tie, the earlier root in dictionary order stays. When either root
        // is null, no comparison is made and the current choice is kept.
        Target target = null;
        foreach (var t in targets)
        {
            if (target == null)
            {
                target = t.Value;
            }
            else if (target.root != null && t.Value.root != null && target.root.localPosition.z < t.Value.root.localPosition.z)
            {
                target = t.Value;
            }
        }

        // Returns the part with the latest entry time. For example, with times 1.0 and 3.5, the
        // part entered at 3.5 is returned.
        SZombieMuscle ret = null;
        float ret_lastTime = 0;
        foreach (var t1 in target.timeList)
        {
            if (ret == null || ret_lastTime < t1.Value)
            {
                ret = target.list[t1.Key];
                ret_lastTime = t1.Value;
            }
        }

        return ret;
    }

    public DropItemControl GetTargetItem()
    {
        return this.itemTarget.control;
    }

    public ZombieThrowItemControl GetThrowTargetItem()
    {
        return this.throwItemTarget.control;
    }

    public static bool IsEnemyCollider(Collider collider)
    {
        return collider.tag == "Enemy" || collider.tag == "Balloon";
    }

    /// <summary>
    /// Applies the same tag test as IsEnemyCollider to a bare tag string.
    /// </summary>
    public static bool IsEnemyTag(string tag)
    {
        return tag == "Enemy" || tag == "Balloon";
    }

    /// <summary>
    /// For a Balloon the BalloonControl is returned as an SZombieMuscle; any other tag yields null.
    /// </summary>
    public static SZombieMuscle GetSZombieMuscle(Collider collider)
    {
        SZombieMuscle ret = null;
        if (collider.tag == "Enemy")
        {
            ret = collider.transform.GetComponent<SZombieMuscle>();
        }
        else if (collider.tag == "Balloon")
        {
            ret = collider.transform.GetComponent<BalloonControl>();
        }

        return ret;
    }
}
