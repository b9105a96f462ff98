/*
 * Sits on one joint of a zombie model. At Start it maps its exact GameObject name to a display
 * label, then walks up the hierarchy to the first ancestor whose name contains "SA_Zombie_". When
 * the joint is the head, it registers itself as the head with both SZombie and ZombieControl on
 * that ancestor. partNameCN returns the label to callers.
 */
using UnityEngine;
using Assets;

public class ZombieBody : MonoBehaviour
{
    private string nameCN_;
    private string name_;
    private GameObject enemyObject;

    // Use this for initialization
    void Start()
    {
        // Names must match exactly, including the " 1" suffix on the spine joint; any other name
        // leaves nameCN_ null.
        name_ = this.gameObject.name;
        if (name_ == "Hips_jnt")
        {
            nameCN_ = "腰";
        }
        else if (name_ == "Spine_jnt 1")
        {
            nameCN_ = "胸";
        }
        else if (name_ == "Head_jnt")
        {
            nameCN_ = "头";
        }
        else if (name_ == "Arm_Left_jnt")
        {
            nameCN_ = "左胳膊";
        }
        else if (name_ == "Forearm_Left_jnt")
        {
            nameCN_ = "左前臂";
        }
        else if (name_ == "Hand_Left_jnt")
        {
            nameCN_ = "左手";
        }
        else if (name_ == "Arm_Right_jnt")
        {
            nameCN_ = "右胳膊";
        }
        else if (name_ == "Forearm_Right_jnt")
        {
            nameCN_ = "右前臂";
        }
        else if (name_ == "Hand_Right_jnt")
        {
            nameCN_ = "右手";
        }
        else if (name_ == "UpperLeg_Left_jnt")
        {
            nameCN_ = "左大腿";
        }
        else if (name_ == "LowerLeg_Left_jnt")
        {
            nameCN_ = "左小腿";
        }
        else if (name_ == "Foot_Left_jnt")
        {
            nameCN_ = "左脚";
        }
        else if (name_ == "UpperLeg_Right_jnt")
        {
            nameCN_ = "右大腿";
        }
        else if (name_ == "LowerLeg_Right_jnt")
        {
            nameCN_ = "右小腿";
        }
        else if (name_ == "Foot_Right_jnt")
        {
            nameCN_ = "右脚";
        }

        // Every joint performs the upward search, but only the head joint uses the result here.
        findEnemyObject();
        if (name_ == "Head_jnt")
        {
            // The ancestor must carry both components, or GetComponent returns null and the call
            // throws.
            enemyObject.GetComponent<SZombie>().SetHead(this.gameObject);
            enemyObject.GetComponent<ZombieControl>().SetHead(this.gameObject);
        }
    }

    //查找模型的父对象，根据SA_Zombie_.....判断
    void findEnemyObject()
    {
        string enemyObjectName = "";
        GameObject tempObj = this.gameObject;

        // The empty start string forces at least one step, so the joint's own name is never
        // checked. If no ancestor matches, parent becomes null at the root and the next step
        // throws.
        while (enemyObjectName.IndexOf("SA_Zombie_") == -1) {
            tempObj = tempObj.transform.parent.gameObject;
            enemyObjectName = tempObj.name;
        }

        enemyObject = tempObj;
    }

    // Update is called once per frame
    void Update()
    {

    }


    public string partNameCN() {
        return nameCN_;
    }

    //受击处理，默认第一种击中情况
    public void Hurt(Weapon weapon)
    {
        if (name_ == "Head_jnt")
        {
        }
    }
}
