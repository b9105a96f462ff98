/*
 * Holds one zombie's stats, loaded by id from the "datas/Actors" JSON asset. HP is scaled by the
 * player's level, and speed is given a random multiplier. InitZombieDataById must run before the
 * lists or max values are read, because it creates the lists and copies the scaled HP into the max
 * fields. The Hp and HeadHp setters clamp at 0. The Speed getter doubles the value for the balloon
 * actor type, which is set through SetActorType.
 */
using Assets;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class ZombieData : MonoBehaviour
{

    private string name;    //预制体名称
    private string nameCN;

    private int actorType;

    private int headHp;
    private int maxHeadHp;

    private int hp;
    private int maxHp;

    private int level;
    private int attack;

    private string zombieId;
    private double speed;

    private bool dead;  //是否已死亡


    private List<Debuff> debuff;
    private List<Buff> buff;

    private string state;

    //暴露
    public string ZombieId
    {
        get { return zombieId; }
    }

    public string Name
    {
        get { return name; }   
    }
    public string NameCN
    {
        get { return nameCN; }
    }

    public int Level {
        get { return level; }
    }

    public int Attack {
        get { return attack; }
        set { attack = value; }
    }

    //如果是飞行类型的速度提升
    public float Speed
    {
        get
        {
            // Only applies after SetActorType has stored the matching value; until then actorType
            // is 0.
            if (actorType == (int)Actor.IBalloonControl)
            {
                return (float)(speed * 2);
            }
            else {
                return (float)speed;
            }
        }
        // The setter stores the raw value, so reading 3 for a balloon and writing it back stores
        // 3, and the next read gives 6.
        set { speed = value; }
    }

    public List<Debuff> Debuff
    {
        get { return debuff; }
        set { debuff = value; }
    }

    public List<Buff> Buff
    {
        get { return buff; }
        set { buff = value; }
    }

    public string State
    {
        get { return state; }
        set { state = value; }
    }

    public int HeadHp
    {
        get { return headHp; }
        set { 
            headHp = value;
            // Clamped only from below; nothing keeps headHp under maxHeadHp.
            if (headHp < 0)
            {
                headHp = 0;
            }
        }
    }

    public int Hp
    {
        get { return hp; }
        set
        {
            hp = value;
            if (hp < 0)
            {
                hp = 0;
            }
        }
    }

    public int MaxHp
    {
        get { return maxHp; }
        set { maxHp = value; }
    }

    public int MaxHeadHp
    {
        get { return maxHeadHp; }
        set { maxHeadHp = value; }
    }

    public bool Dead {
        get { return dead; }
        set { dead = value; }
    }


    // Use this for initialization
    void Start(){}

    public void SetActorType(int type) {
        actorType = type;
    }

    //根据id加载
    public void InitZombieDataById(string id) {
        LoadDataById(id);
        SetNameCN();

        debuff = new List<Debuff>();
        buff = new List<Buff>();

        // Taken after LoadDataById, so the maximum equals the level-scaled HP: a base of 10 at
        // level 4 gives hp and maxHp of 40.
        maxHp = hp;
        maxHeadHp = headHp;
        zombieId = id;
    }

    private void LoadDataById(string id) {
        // The whole file is parsed on every call. LitJson's explicit casts require matching JSON
        // types: Level, Attack, HeadHP and HP must be integers, and Speed must be written as a
        // double such as 2.0.
        JsonData datas = JsonMapper.ToObject((Resources.Load("datas/Actors") as TextAsset).text);
        name = (string)datas[id]["Prefab"];
        level = (int)datas[id]["Level"];
        attack = (int)datas[id]["Attack"];
        headHp = (int)datas[id]["HeadHP"];
        hp = (int)datas[id]["HP"];


        //生成僵尸时，瘦小僵尸血量按当前等级
        if(gameObject.name.IndexOf("_small") != -1){
            hp = hp * GameDataManager.Instance.Level;
            hp = hp / 2;
        }else if (id.IndexOf("30") != -1) {
            //30号bug已获得会爆炸特性，因为之前的刷新会弄错
            hp = hp * GameDataManager.Instance.Level;

            //鼓励玩家用死亡路灯消灭
            if (GameDataManager.Instance.Level < 5)
            {
                hp = hp / 6;
            }
            else {
                hp = hp / 3;
            }
        }else{
            //生成僵尸时，僵尸血量按当前等级翻倍
            hp = hp * GameDataManager.Instance.Level;
        }

        // Regular zombies draw a multiplier from 1.3 to 2.2, and "_small" ones from 0.9 to 1.3.
        float speedRand = Random.Range(1.3f, 2.2f);
        //如果是瘦小的
        if (gameObject.name.IndexOf("_small") != -1) {
            speedRand = Random.Range(0.9f, 1.3f);
        }

        // Example: JSON Speed 2.0 with a multiplier of 1.5 stores 3.0.
        speed = (double)datas[id]["Speed"] * speedRand;
    }

    private void SetNameCN() {
        // Only this prefab name gets a label; every other name leaves nameCN null.
        if (name == "SA_Zombie_Shopkeeper")
        {
            nameCN = "店员丧尸";
        }
        else if (name == "")
        {
            
        }
    }


    // Update is called once per frame
    void Update(){}
}
