/*
 * Builds the game's weapon catalogue from JSON resources, merges in the player's saved level,
 * unlock and ad-count values, and keeps those values on disk with BinaryFormatter. Init runs once:
 * it reads the save file or creates one, writes the saved values into each weapon's JsonData,
 * files weapons into category lists and a level-to-unlock map, then builds a per-weapon table of
 * level rows with main-weapon stats rescaled. ChangeWeaponPropertyData updates the save record and
 * the shared JsonData, then writes the file. GetData flattens a weapon and its current level row
 * into strings. The special-weapon methods keep a temporary stack in GameDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using LitJson;

public class WeaponManager
{
    private static WeaponManager instance;

    /// <summary>
    /// Created on first access; assignments to the setter are ignored.
    /// </summary>
    public static WeaponManager Instance { get { if (instance == null) { instance = new WeaponManager(); } return instance; } set { } }

    /// <summary>
    /// Marked Serializable because BinaryFormatter writes the whole dictionary of these records;
    /// every field is kept as text.
    /// </summary>
    [System.Serializable]
    public class WeaponSaveData
    {
        //武器数据-当前的数据
        public string ID;//ID
        public string LV;//等级
        public string Unlock;//是否解锁(true、false)
        public string CurAdTimes;//当前广告次数
    }
    //所有武器数据存储类(key武器的id value武器的数据)
    public Dictionary<string, WeaponSaveData> saveDataDic = new Dictionary<string, WeaponSaveData>();

    //武器数据-Weapons数据
    private JsonData allWeaponsData;
    //武器id数据集合 (Weapons)
    public Dictionary<string, JsonData> allWeaponsDic = new Dictionary<string, JsonData>();

    //武器数据-WeaponLvUp数据
    private JsonData allWeaponsLvData;
    //武器等级数据集合 (WeaponLvUp)
    public Dictionary<string, Dictionary<string, JsonData>> allWeaponLvDataDic = new Dictionary<string, Dictionary<string, JsonData>>();

    //Level解锁新武器对应数据
    public Dictionary<string, string> LevelUnlockNewWeaponDic = new Dictionary<string, string>();

    /// <summary>
    /// Filled by Init from SlotLimit[0] with the same JsonData objects held in allWeaponsDic; throw
    /// and prop weapons go into no list.
    /// </summary>
    public ArrayList MainWeapons;
    public ArrayList Pistols;
    public ArrayList SecondaryWeapons;
    public ArrayList SpecialWeapons;

    //武器存储的文件名
    public string fileName = "WeaponSaveData.txt";

    //试用武器的ID
    public string TryWeaponId = "";
    //试用武器的类别
    public int TryWeaponType = -1;

    /// <summary>
    /// 是否能试用武器(即Level 5时才有价值)
    /// </summary>
    public bool CanTryWeapon = false;

    /// <summary>
    /// Guards Init, which edits the level rows in place and would otherwise rescale them again.
    /// </summary>
    private bool isInit = false;
    public void Init()
    {
        if (isInit) return;
        isInit = true;

        // Fresh dictionaries each time; LoadWeaponData then either replaces saveDataDic with the
        // deserialized one or fills it with defaults.
        saveDataDic = new Dictionary<string, WeaponSaveData>();
        allWeaponsDic = new Dictionary<string, JsonData>();
        allWeaponLvDataDic = new Dictionary<string, Dictionary<string, JsonData>>();

        #region 加载Weapons数据
        //加载TextAsset到内存中
        TextAsset weaponInfoText = Resources.Load("datas/Weapons") as TextAsset;
        // This parse must come before LoadWeaponData, because creating a new save iterates
        // allWeaponsData; the table is read as an array indexed by position.
        allWeaponsData = JsonMapper.ToObject(weaponInfoText.text);
        //加载武器存储的数据
        LoadWeaponData();
        //武器类别集合
        MainWeapons = new ArrayList();
        SecondaryWeapons = new ArrayList();
        Pistols = new ArrayList();
        SpecialWeapons = new ArrayList();
        for (int i = 0; i < allWeaponsData.Count; i++)
        {
            JsonData data = allWeaponsData[i];
            string id = data["ID"].ToString();

            //存储-当前武器等级数据
            // A weapon added to the table after the save was written joins it at level 1, locked.
            if (!saveDataDic.ContainsKey(id))
                saveDataDic.Add(id, new WeaponSaveData { ID = id, LV = "1", Unlock = "false", CurAdTimes = "0" });
            // After the line above, every table id has a save record, so this lookup cannot miss.
            WeaponSaveData saveData = saveDataDic[id];

            // Saved values overwrite the table's own, as strings; later code parses LV with
            // int.Parse and compares Unlock to the text "false".
            data["LV"] = saveData.LV;//等级
            data["Unlock"] = saveData.Unlock;//是否解锁(true、false)
            data["CurAdTimes"] = saveData.CurAdTimes;//当前广告次数

            //把武器数据加入到字典容器中
            allWeaponsDic.Add(id, data);

            //添加武器到类别集合中去
            if (data.ContainsKey("SlotLimit"))
            {
                // The first SlotLimit element decides the category; JsonData's explicit int cast
                // needs that element to be a JSON integer.
                int type = (int)data["SlotLimit"][0];
                if (type == WeaponCategory.MainWeapons)
                    MainWeapons.Add(data);
                else if (type == WeaponCategory.Pistols)
                    Pistols.Add(data);
                else if (type == WeaponCategory.SecondaryWeapons)
                    SecondaryWeapons.Add(data);
                else if (type == WeaponCategory.ThrowWeapons)
                { }
                else if (type == WeaponCategory.PropWeapons)
                { }
                else if (type == WeaponCategory.SpecialWeapons)
                    SpecialWeapons.Add(data);
            }

            //到达level解锁一把武器, 那么保存 <Level, 武器ID>
            if (data.ContainsKey("UnlockType") && data["UnlockType"].ToString().Equals("LevelAndMoney")
                && data["Unlock"].ToString().Equals("false") && data.ContainsKey("UnlockLevel"))
            {
                // Only the first locked weapon for a given UnlockLevel is kept. The map is built
                // from the save state at load and is not updated by ChangeWeaponPropertyData.
                if (!LevelUnlockNewWeaponDic.ContainsKey(data["UnlockLevel"].ToString()))
                    LevelUnlockNewWeaponDic.Add(data["UnlockLevel"].ToString(), data["ID"].ToString());
            }
        }
        #endregion

        #region 加载WeaponLvUp数据
        //加载TextAsset到内存中
        TextAsset weaponLvDataText = Resources.Load("datas/WeaponLvUp") as TextAsset;
        allWeaponsLvData = JsonMapper.ToObject(weaponLvDataText.text);
        //武器是普通武器类型(WeaponCategory.MainWeapons)，则修改其等级属性

        foreach (string weaponTypeKey in allWeaponsLvData.Keys)
        {
            string _key = weaponTypeKey;//现在是 1001 1002 1003 1004

            Dictionary<string, JsonData> wLVData = new Dictionary<string, JsonData>();
            //武器等级数据按等级大小排列
            for (int i = 0; i < allWeaponsLvData[weaponTypeKey].Count; i++)
            {
                JsonData data = allWeaponsLvData[weaponTypeKey][i];//当前等级的数据

                // Each top-level key of the level table must be a weapon id in allWeaponsDic, or
                // the Dictionary indexer throws KeyNotFoundException.
                JsonData weaponData = allWeaponsDic[_key];
                //武器类型为主要武器类型
                if (weaponData.ContainsKey("SlotLimit") && (int)weaponData["SlotLimit"][0] == WeaponCategory.MainWeapons)
                {
                    // Main weapons' Attack is cut to 90% and rounded with Math.Round's default
                    // half-to-even rule. Example: 155 gives 139.5, which rounds to 140. The row is
                    // edited in place, so GetData sees the new value.
                    double _attack = double.Parse(data["Attack"].ToString()) * 90 / 100;
                    _attack = System.Math.Round(_attack, 0);
                    data["Attack"] = _attack;//再次修改属性

                    //数值==金币改变量为110%(升级会增加的金币量)
                    if (data.ContainsKey("Coins"))
                    {
                        // Example: Coins 250 becomes 275; Diamond below follows the same 110%
                        // rule.
                        double _coins = double.Parse(data["Coins"].ToString()) * 110 / 100;
                        _coins = System.Math.Round(_coins, 0);
                        data["Coins"] = _coins;//再次修改属性
                    }

                    //数值==钻石改变量为110%(升级会增加的钻石量)
                    if (data.ContainsKey("Diamond"))
                    {
                        double _diamond = double.Parse(data["Diamond"].ToString()) * 110 / 100;
                        _diamond = System.Math.Round(_diamond, 0);
                        data["Diamond"] = _diamond;//再次修改属性
                    }
                }

                // Rows are keyed by their LV text; two rows with the same LV throw
                // ArgumentException.
                wLVData.Add(data["LV"].ToString(), data);
            }

            allWeaponLvDataDic.Add(_key, wLVData);
        }
        #endregion
    }

    //根据武器Id修改其数据
    public void ChangeWeaponPropertyData(string weaponId, string property, string data)
    {
        //修改存储数据里面的数值
        if (property.Equals("Unlock"))
        {
            // Only Unlock, LV and CurAdTimes reach the save record; any other property changes
            // just the in-memory JsonData and is lost on reload.
            saveDataDic[weaponId].Unlock = data;
        }
        else if (property.Equals("LV"))
        {
            // Caps the level at the text "100", so "105" is stored as "100"; data must parse as an
            // int or int.Parse throws.
            data = int.Parse(data) > 100 ? "100" : data;//防止等级大于100，就直接不升了
            saveDataDic[weaponId].LV = data;
        }
        else if (property.Equals("CurAdTimes"))
        {
            saveDataDic[weaponId].CurAdTimes = data;
        }

        // Writes a string into the JsonData shared with the category lists, so later reads see
        // text.
        allWeaponsDic[weaponId][property] = data;//修改相依数据

        JsonData lvData = allWeaponsDic[weaponId];

        //通过集合存储直接修改 解决从shop再次进入room无数据修改的情况
        if (lvData.ContainsKey("SlotLimit"))
        {
            // Only the main, pistol and secondary lists are searched, matching the entry by ID.
            int type = (int)lvData["SlotLimit"][0];
            if (type == WeaponCategory.MainWeapons)
            {
                for (int i = 0; i < MainWeapons.Count; ++i)
                {
                    JsonData _mainWeapon = (JsonData)MainWeapons[i];
                    if (_mainWeapon["ID"].ToString().Equals(weaponId))
                    {
                        _mainWeapon[property] = data;
                        break;
                    }
                }
            }
            else if (type == WeaponCategory.Pistols)
            {
                for (int i = 0; i < Pistols.Count; ++i)
                {
                    JsonData _pistol = (JsonData)Pistols[i];
                    if (_pistol["ID"].ToString().Equals(weaponId))
                    {
                        _pistol[property] = data;
                        break;
                    }
                }
            }
            else if (type == WeaponCategory.SecondaryWeapons)
            {
                for (int i = 0; i < SecondaryWeapons.Count; ++i)
                {
                    JsonData _secondaryWeapon = (JsonData)SecondaryWeapons[i];
                    if (_secondaryWeapon["ID"].ToString().Equals(weaponId))
                    {
                        _secondaryWeapon[property] = data;
                        break;
                    }
                }
            }
            else if (type == WeaponCategory.ThrowWeapons)
            { }
            else if (type == WeaponCategory.PropWeapons)
            { }
        }

        // Every change rewrites the whole save file.
        SaveData();
    }

    //加载武器存储的数据
    public void LoadWeaponData()
    {
        // With no file, defaults are built and written and the method returns; otherwise the
        // deserialized dictionary replaces saveDataDic.
        if (!HasWeaponSaveData(fileName))
        {
            NewWeaponSaveData(fileName);//如果没有存储文件，则新建
            return;
        }

        BinaryFormatter bn = new BinaryFormatter();
        // The finally block closes the stream even if Deserialize throws.
        FileStream fl = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
        //解析出限量 武器数据有 ID、lv、Unlock、CurAdTimes
        try
        {
            saveDataDic = (Dictionary<string, WeaponSaveData>)bn.Deserialize(fl);
        }
        finally
        {
            fl.Close();
        }
    }

    //存储数据到硬盘
    public void SaveData()
    {
        BinaryFormatter bn = new BinaryFormatter();
        // File.Create overwrites any existing save.
        FileStream fl = File.Create(Application.persistentDataPath + "/" + fileName);
        bn.Serialize(fl, saveDataDic);
        fl.Close();
    }

    //创建新的数据
    public void NewWeaponSaveData(string fileName)
    {
        #region 新建数据
        BinaryFormatter bn = new BinaryFormatter();
        FileStream fl = File.Create(Application.persistentDataPath + "/" + fileName);

        // Adds into the existing saveDataDic, so an id already present throws ArgumentException.
        // Every weapon starts at level 1, locked, with zero ad views, except three ids that start
        // unlocked.
        for (int i = 0; i < allWeaponsData.Count; ++i)
        {
            JsonData data = allWeaponsData[i];
            string weaponId = data["ID"].ToString();
            WeaponSaveData saveData = new WeaponSaveData();
            saveData.ID = data["ID"].ToString();      // "1001"
            saveData.LV = "1";         //武器对应的【等级】
            saveData.Unlock = "false"; //武器是否永久【解锁】
            //默认解锁的武器
            if (weaponId == "1022" || weaponId == "1001" || weaponId == "1012")
                saveData.Unlock = "true";
            saveData.CurAdTimes = "0"; //武器当前【广告次数】
            saveDataDic.Add(saveData.ID, saveData);//字符，数据对象
        }

        //存储对象 存储所有限量的武器数据
        bn.Serialize(fl, saveDataDic);//文件输入流
        fl.Close();
        #endregion
    }

    /// <summary>
    /// 恢复原始武器数据
    /// </summary>
    public void RemoveWeaponSaveData()
    {
        // Only the file is removed; the loaded dictionaries keep their values.
        if (HasWeaponSaveData(fileName))
            File.Delete(Application.persistentDataPath + "/" + fileName);
    }

    /// <summary>
    /// 判断是否有当前数据
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public bool HasWeaponSaveData(string fileName)
    {
        //此文件的完整路径
        if (File.Exists(Application.persistentDataPath + "/" + fileName))
            return true;

        return false;
    }

    /// <summary>
    /// 根据武器的Id获取该武器的数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Dictionary<string, string> GetData(string id, bool isGetBaseData = false)
    {
        Dictionary<string, string> returnData = new Dictionary<string, string>();

        JsonData weaponData;
        allWeaponsDic.TryGetValue(id, out weaponData);
        // An unknown id logs and returns null, so callers must handle null.
        if (weaponData == null)
        {
            Debug.Log("WeaponManager GetData Error: invalid id \"" + id + "\"");
            return null;
        }

        foreach (string key in weaponData.Keys)
        {
            // Every base field is copied as JsonData.ToString text, including the saved LV, Unlock
            // and CurAdTimes.
            returnData[key] = weaponData[key].ToString();
        }

        //空投机枪临时处理---伤害和关卡有关
        if (id == "1052")
        {
            // Example: at Level 5 this gives 100 + 80 × 5 = 500.
            returnData["Attack"] = Convert.ToString(100 + (80 * GameDataManager.Instance.Level));
        }

        // Base values are returned when the id has no level table or when isGetBaseData is set.
        if (!allWeaponLvDataDic.ContainsKey(id) | isGetBaseData)
            return returnData;

        Dictionary<string, JsonData> weaponLvData = allWeaponLvDataDic[id];

        // The active trial weapon reads the level-100 row while trials are enabled; a missing
        // level row makes the indexer below throw.
        int wLv = int.Parse(allWeaponsDic[id]["LV"].ToString());//武器的当前等级
        if (id.Equals(WeaponManager.Instance.TryWeaponId) && WeaponManager.Instance.CanTryWeapon)
            wLv = 100;
        JsonData lvData = weaponLvData[wLv + ""];

        //赋值
        if (lvData.ContainsKey("Ammo"))
        {
            // Round-trips through int, so Ammo must be integer text or int.Parse throws.
            int ammoCount = int.Parse(lvData["Ammo"].ToString());
            returnData["Ammo"] = ammoCount.ToString();
        }
        if (lvData.ContainsKey("Attack"))
        {
            // Some ids ignore the level row and scale with the game level. Example at Level 3: the
            // first group gets 500 + 300 = 800, and "1062" gets 500 + 600 = 1100.
            int attackValue = Convert.ToInt32(lvData["Attack"].ToString());

            if (id == "1081" || id == "1091" || id == "1092")//手雷
            {
                attackValue = 500 + (100 * GameDataManager.Instance.Level);
            }
            else if (id == "1062")//终极机枪
            {
                attackValue = 500 + (200 * GameDataManager.Instance.Level);
            }

            returnData["Attack"] = Convert.ToString(attackValue);
        }
        if (lvData.ContainsKey("Reload"))
        {
            // Reload time is the base ReloadDuration divided by the level's Reload, truncated to
            // two decimals. Example: 2.5 / 1.2 = 2.0833, times 100 is 208.33, cut to 208, so the
            // result is 2.08.
            float rd = (int)((float.Parse(weaponData["ReloadDuration"].ToString()) / float.Parse(lvData["Reload"].ToString())) * 100) / 100f;  //保留两位小数
            returnData["ReloadDuration"] = rd.ToString();
            returnData["Reload"] = lvData["Reload"].ToString();
        }
        // BulletBuffProb is passed on for only two ids, this one and "1026" below.
        if (lvData.ContainsKey("BulletBuffProb") && id.Equals("1007"))
        {
            returnData["BulletBuffProb"] = lvData["BulletBuffProb"].ToString();
        }
        //==霰弹枪
        if (lvData.ContainsKey("BulletCount"))
        {
            // This and the remaining keys are copied verbatim whenever the level row has them,
            // replacing the base table's strings.
            returnData["BulletCount"] = lvData["BulletCount"].ToString();
        }
        if (lvData.ContainsKey("BulletScale"))
        {
            returnData["BulletScale"] = lvData["BulletScale"].ToString();
        }
        //==散弹枪幽灵效果
        if (lvData.ContainsKey("BulletTraceProb"))
        {
            returnData["BulletTraceProb"] = lvData["BulletTraceProb"].ToString();
        }
        if (lvData.ContainsKey("BulletTraceMaxTimes"))
        {
            returnData["BulletTraceMaxTimes"] = lvData["BulletTraceMaxTimes"].ToString();
        }

        //==穿刺cgf
        if (lvData.ContainsKey("PenetrateCount"))//恶狼1012
        {
            returnData["PenetrateCount"] = lvData["PenetrateCount"].ToString();
        }
        if (lvData.ContainsKey("PenetrateRadius"))//恶狼1012
        {
            returnData["PenetrateRadius"] = lvData["PenetrateRadius"].ToString();
        }

        //==吸附cgf
        if (lvData.ContainsKey("AdsorptionStrength"))//雷霆1021  
        {
            returnData["AdsorptionStrength"] = lvData["AdsorptionStrength"].ToString();
        }
        if (lvData.ContainsKey("AdsorptionRadius"))//雷霆1021  
        {
            returnData["AdsorptionRadius"] = lvData["AdsorptionRadius"].ToString();
        }
        if (lvData.ContainsKey("AdsorptionDuration"))//雷霆1021  
        {
            returnData["AdsorptionDuration"] = lvData["AdsorptionDuration"].ToString();
        }

        if (lvData.ContainsKey("BulletBuffProb") && id.Equals("1026"))//黑鹰1026
        {
            returnData["BulletBuffProb"] = lvData["BulletBuffProb"].ToString();
        }

        //==等离子体cgf
        if (lvData.ContainsKey("PlasmaProb"))//z3布谷鸟
        {
            returnData["PlasmaProb"] = lvData["PlasmaProb"].ToString();
        }
        if (lvData.ContainsKey("PlasmaRadius"))//z3布谷鸟
        {
            returnData["PlasmaRadius"] = lvData["PlasmaRadius"].ToString();
        }

        //==爆炸cgf
        if (lvData.ContainsKey("BulletExplodeProb"))//VSS
        {
            returnData["BulletExplodeProb"] = lvData["BulletExplodeProb"].ToString();
        }
        if (lvData.ContainsKey("BulletExplodeRadius"))//VSS
        {
            returnData["BulletExplodeRadius"] = lvData["BulletExplodeRadius"].ToString();
        }

        if (lvData.ContainsKey("LaserCount"))//剔骨者1061
        {
            returnData["LaserCount"] = lvData["LaserCount"].ToString();
        }
        if (lvData.ContainsKey("LaserRadius"))//剔骨者1061
        {
            returnData["LaserRadius"] = lvData["LaserRadius"].ToString();
        }

        // The result holds base fields overridden by level-row values, all as strings.
        return returnData;
    }


    /// <summary>
    /// 添加临时武器【空投】
    /// </summary>
    /// <param name="id"></param>
    public void AddSpecialWeapon(string id)
    {
        //刚开始什么都没有
        if (GameDataManager.Instance.CurSpecialWeaponId == null || GameDataManager.Instance.CurSpecialWeaponId == "")
        {
            // With no special weapon held, only "1091" starts a stack of one. Any other id falls
            // through and, since it cannot match the empty current id, is equipped directly.
            if (id == "1091")//只能先获手雷
            {
                GameDataManager.Instance.CurSpecialWeaponId = id;
                GameDataManager.Instance.CurSpecialWeaponNum = 1;
                GameDataManager.Instance.SaveData();

                HUD.instance.RefreshThrowSlotView();

                return;
            }
        }

        // Picking up the held special weapon again adds one to its count, saves, and refreshes the
        // throw slot.
        if (GameDataManager.Instance.CurSpecialWeaponId == id)//对应武器ID相同---
        {
            GameDataManager.Instance.CurSpecialWeaponNum++;
            GameDataManager.Instance.SaveData();

            HUD.instance.RefreshThrowSlotView();

            return;
        }

        // A different id is equipped through Weapon.ChangeWeapon, and the stored stack is left
        // unchanged.
        Weapon.ChangeWeapon(id, false);
    }

    /// <summary>
    /// 当前临时武器使用了
    /// </summary>
    /// <param name="id"></param>
    public void UsedSpecialWeapon(string id)
    {
        // Using any id other than the held one is ignored.
        if (GameDataManager.Instance.CurSpecialWeaponId == id)
        {
            GameDataManager.Instance.CurSpecialWeaponNum -= 1;
            // Example: with a count of 1, one use brings it to 0, which clears the id and resets
            // the count.
            if (GameDataManager.Instance.CurSpecialWeaponNum <= 0)//0个默认武器
            {
                GameDataManager.Instance.CurSpecialWeaponId = "";
                GameDataManager.Instance.CurSpecialWeaponNum = 0;
            }
            GameDataManager.Instance.SaveData();

            HUD.instance.RefreshThrowSlotView();
        }
    }
}
