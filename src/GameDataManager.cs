/*
 * Lazily created singleton holding the player's progress and settings as public fields, mirrored
 * from a private serializable GameSaveData record. Init runs once per process: it reads the record
 * with BinaryFormatter from a file under Application.persistentDataPath, first writing defaults
 * when no file exists. It then copies each field out and fills in missing login and teach entries.
 * SaveData copies the public fields back and overwrites the file, so changes to the public fields
 * reach disk only when it is called. GetAllWeaponId lists the three equipped weapon ids, putting
 * WeaponManager's trial weapon into the matching slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameDataManager
{
    /// <summary>
    /// BinaryFormatter writes this record as a whole, so its field names and types make up the file
    /// format, and renaming or retyping a field stops existing save files from being read back.
    /// </summary>
    [Serializable]
    private class GameSaveData
    {
        public Int32 Coins = 0;
        public Int32 Diamond = 0;
        public Int32 RewardGold = 0;

        public Int32 Level;
        public string MainWeaponId;
        public string PistolId;
        public string SecondaryWeaponId;
        public string CurSpecialWeaponId;
        public Int32 CurSpecialWeaponNum = 0;
        public bool SoundOpen;
        public bool ShockOpen;
        public float Sensitivity;
        public bool SecondaryIsUnlock = false;
        public Int32 LanguageSelect = 0;
        public DateTime LastLoginTime;
        public DateTime FirstLoginTime;
        public Int32 LoginDataIndex;
        public Int32 EarningReward = 0;
        public Int32 CurSelectWeaponType = 0;
        public bool IsFixedPerspective = false;
        public bool IsAssessOver = false;
        public Int32 TodayShowRateCount = 0;
        public DateTime LastShowRateTime;
        /// <summary>
        /// Init rebuilds these dictionaries when they come back null after deserializing.
        /// </summary>
        public Dictionary<string, bool> LoginData;
        public Dictionary<string, bool> TeachData;
        public DateTime SignTime;
    }

    public static GameDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataManager();
            }
            return instance;
        }
        set
        {
            
        }
    }
    static GameDataManager instance;

    /// <summary>
    /// This name is relative to Application.persistentDataPath and is shared by Init, SaveData,
    /// RemoveGameSaveData and HasGameSaveData.
    /// </summary>
    private string fileName = "GameSaveData.txt";
    private GameSaveData gameSaveData;
    /// <summary>
    /// Later Init calls return at once, even if isDebug was changed in between.
    /// </summary>
    private bool isLoaded = false;
    public Int32 Coins;
    public Int32 Diamond;
    public Int32 RewardGold;
    public Int32 Level;
    public string MainWeaponId;
    public string PistolId;
    public string SecondaryWeaponId;
    public string CurSpecialWeaponId;
    public Int32 CurSpecialWeaponNum;
    public bool SoundOpen;
    public bool ShockOpen;
    public float Sensitivity;
    public bool SecondaryIsUnlock;
    public Int32 LanguageSelect;
    public DateTime LastLoginTime;
    public DateTime FirstLoginTime;
    public Int32 LoginDataIndex;
    public Int32 EarningReward;
    public Int32 CurSelectWeaponType;
    public bool IsFixedPerspective;
    public bool IsAssessOver;
    public Int32 TodayShowRateCount;
    public DateTime LastShowRateTime;
    public Dictionary<string, bool> LoginData;
    public Dictionary<string, bool> TeachData;
    public DateTime SignTime;


    /// <summary>
    /// RandomTryWeapon, UnlockNewWeaponLevel, CurSelectSceneName and isCanShowAd are not part of
    /// GameSaveData, so they are never written to the file; Init resets the first two.
    /// </summary>
    public int RandomTryWeapon; //0不随机 1已经打开更换随机 2已经打开武器试用
    public int UnlockNewWeaponLevel; //当前随机新武器的关卡
    public string CurSelectSceneName;
    public bool isCanShowAd = false;
    /// <summary>
    /// This must be set before Init. It makes Init delete the save file, and NewGameSaveData then
    /// stores the debug values.
    /// </summary>
    public bool isDebug;
    public void Init()
    {
        if (isLoaded)
        {
            return;
        }
        // After the file is deleted, the check below always takes the branch that writes a new
        // default file.
        if (isDebug)
        {
            RemoveGameSaveData();
        }
        isLoaded = true;
        // A fresh record is needed here because NewGameSaveData fills the fields of gameSaveData
        // in place instead of creating its own.
        gameSaveData = new GameSaveData();
        if (!HasGameSaveData(fileName))
        {
            NewGameSaveData(fileName);
        }
        else
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open))
            {
                // Errors from reading or deserializing propagate to the caller, and because
                // isLoaded is already true, a second Init call returns without loading.
                gameSaveData = (GameSaveData)bf.Deserialize(file);
            }
        }
        this.Diamond = gameSaveData.Diamond;
        this.Coins = gameSaveData.Coins;
        this.RewardGold = gameSaveData.RewardGold;
        this.Level = gameSaveData.Level;
        this.MainWeaponId = gameSaveData.MainWeaponId;
        this.SecondaryWeaponId = gameSaveData.SecondaryWeaponId;
        this.PistolId = gameSaveData.PistolId;
        this.CurSpecialWeaponId = gameSaveData.CurSpecialWeaponId;
        this.CurSpecialWeaponNum = gameSaveData.CurSpecialWeaponNum;
        this.SoundOpen = gameSaveData.SoundOpen;
        this.ShockOpen = gameSaveData.ShockOpen;
        this.Sensitivity = gameSaveData.Sensitivity;
        this.SecondaryIsUnlock = gameSaveData.SecondaryIsUnlock;
        this.LanguageSelect = gameSaveData.LanguageSelect;
        this.LastLoginTime = gameSaveData.LastLoginTime;
        this.FirstLoginTime = gameSaveData.FirstLoginTime;
        this.LoginDataIndex = gameSaveData.LoginDataIndex;
        this.EarningReward = gameSaveData.EarningReward;
        this.CurSelectWeaponType = gameSaveData.CurSelectWeaponType;
        this.IsFixedPerspective = gameSaveData.IsFixedPerspective;
        this.IsAssessOver = gameSaveData.IsAssessOver;
        this.LastShowRateTime = gameSaveData.LastShowRateTime;
        // The daily counter restarts when the last showing fell on a different local calendar day;
        // for example, a showing yesterday at 23:00 gives a count of 0 today. LastShowRateTime
        // itself is kept.
        if (LastShowRateTime.Date != DateTime.Now.Date)
        {
            this.TodayShowRateCount = 0;
        }
        else
        {
            this.TodayShowRateCount = gameSaveData.TodayShowRateCount;
        }

        // Login flags default to seven false entries, "login0" through "login6".
        if (gameSaveData.LoginData == null)
        {
            gameSaveData.LoginData = new Dictionary<string, bool>();
            for (int i = 0; i < 7; i++)
            {
                string key = "login" + i;
                bool value = false;
                gameSaveData.LoginData.Add(key, value);
            }
        }
        // The public field and the record share one dictionary instance, so edits made through
        // LoginData are already in the record and are written on the next SaveData.
        this.LoginData = gameSaveData.LoginData;

        if (gameSaveData.TeachData == null)
        {
            gameSaveData.TeachData = new Dictionary<string, bool>();
            for (int i = 1; i <= 6; i++)
            {
                string key = "teach" + i;
                bool value = false;
                gameSaveData.TeachData.Add(key, value);
            }
        }
        // Any of "teach1" to "teach6" missing from a loaded dictionary is added as false; existing
        // values and any extra keys are kept.
        for (int i = 1; i <= 6; i++)
        {
            string key = "teach" + i;
            bool value = false;
            if (!gameSaveData.TeachData.ContainsKey(key))
            {
                gameSaveData.TeachData.Add(key, value);
            }
        }
        this.TeachData = gameSaveData.TeachData;
        this.SignTime = gameSaveData.SignTime;


        this.RandomTryWeapon = 0;
        // A new session starts with the trial state cleared and the unlock level equal to the
        // saved level.
        this.UnlockNewWeaponLevel = this.Level;
    }

    /// <summary>
    /// Init must have run first, because gameSaveData is only created there.
    /// </summary>
    public void SaveData()
    {
        gameSaveData.Diamond = this.Diamond;
        gameSaveData.Coins = this.Coins;
        gameSaveData.RewardGold = this.RewardGold;
        gameSaveData.Level = this.Level;
        gameSaveData.MainWeaponId = this.MainWeaponId;
        gameSaveData.SecondaryWeaponId = this.SecondaryWeaponId;
        gameSaveData.PistolId = this.PistolId; 
        gameSaveData.CurSpecialWeaponId = this.CurSpecialWeaponId;
        gameSaveData.CurSpecialWeaponNum = this.CurSpecialWeaponNum;
        gameSaveData.SoundOpen = this.SoundOpen;
        gameSaveData.ShockOpen = this.ShockOpen;
        gameSaveData.Sensitivity = this.Sensitivity;
        gameSaveData.SecondaryIsUnlock = this.SecondaryIsUnlock;
        gameSaveData.LanguageSelect = this.LanguageSelect;
        gameSaveData.LastLoginTime = this.LastLoginTime;
        gameSaveData.FirstLoginTime = this.FirstLoginTime;
        gameSaveData.LoginDataIndex = this.LoginDataIndex;
        gameSaveData.EarningReward = this.EarningReward;
        gameSaveData.CurSelectWeaponType = this.CurSelectWeaponType;
        gameSaveData.IsFixedPerspective = this.IsFixedPerspective;
        gameSaveData.IsAssessOver = this.IsAssessOver;
        gameSaveData.TodayShowRateCount = this.TodayShowRateCount;
        gameSaveData.LastShowRateTime = this.LastShowRateTime;
        gameSaveData.LoginData = this.LoginData;
        gameSaveData.TeachData = this.TeachData;
        gameSaveData.SignTime = SignTime;
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so the whole record is rewritten on every save.
        FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
        bf.Serialize(file, gameSaveData);
        file.Close();
    }
    /// <summary>
    /// This writes into the existing gameSaveData, so the caller must create it first, as Init
    /// does. The parameter shadows the field of the same name.
    /// </summary>
    public void NewGameSaveData(string fileName)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
        gameSaveData.Diamond = 0;
        gameSaveData.Coins = 0;
        gameSaveData.RewardGold = 0;
        gameSaveData.Level = 1;
        gameSaveData.MainWeaponId = "1022";
        gameSaveData.SecondaryWeaponId = "1012";
        gameSaveData.PistolId = "1001";
        gameSaveData.CurSpecialWeaponId = "";
        gameSaveData.CurSpecialWeaponNum = 0;
        gameSaveData.SoundOpen = true;
        gameSaveData.ShockOpen = true;
        gameSaveData.Sensitivity = 1.7f;
        gameSaveData.SecondaryIsUnlock = false;
        gameSaveData.LanguageSelect = LanguageType.CN;
        gameSaveData.FirstLoginTime = System.DateTime.Now;
        gameSaveData.LastLoginTime = gameSaveData.FirstLoginTime;
        gameSaveData.LoginDataIndex = 0;
        gameSaveData.EarningReward = 0;
        gameSaveData.CurSelectWeaponType = 1;
        gameSaveData.IsFixedPerspective = false;
        gameSaveData.IsAssessOver = false;
        gameSaveData.TodayShowRateCount = 0;
        // Setting this to now means the daily rate counter of a new save counts from today.
        gameSaveData.LastShowRateTime = System.DateTime.Now;
        gameSaveData.LoginData = new Dictionary<string, bool>();
        gameSaveData.TeachData = new Dictionary<string, bool>();
        gameSaveData.SignTime = DateTime.Now;
        for (int i = 0; i < 7; i++)
        {
            string key = "login" + i;
            bool value = false;
            gameSaveData.LoginData.Add(key,value);
        }
        for (int i = 1; i <= 6; i++)
        {
            string key = "teach" + i;
            bool value = false;
            gameSaveData.TeachData.Add(key, value);
        }
        // The debug overrides come after the defaults and before serializing, so they are the
        // values stored.
        if (isDebug)
        {
            gameSaveData.Diamond = 10000;
            gameSaveData.Coins = 10000;
            gameSaveData.Level = 4;
        }
        bf.Serialize(file, gameSaveData);
        file.Close();
    }

    public void RemoveGameSaveData()
    {
        if (HasGameSaveData(fileName))
        {
            File.Delete(Application.persistentDataPath + "/" + fileName);
        }
    }

    /// <summary>
    /// The path is built the same way as in Init, SaveData and RemoveGameSaveData.
    /// </summary>
    public bool HasGameSaveData(string fileName)
    {
        if(File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The list is always main weapon, then PistolId, then SecondaryWeaponId. Only when
    /// CanTryWeapon is set is the one slot matching TryWeaponType swapped for TryWeaponId.
    /// </summary>
    public List<string> GetAllWeaponId()
    {
        List<string> weaponIds = new List<string>();
        string mainWeapon = this.MainWeaponId;
        if (WeaponManager.Instance.CanTryWeapon && WeaponManager.Instance.TryWeaponType == WeaponCategory.MainWeapons) //是否拥有试用武器
        {
            mainWeapon = WeaponManager.Instance.TryWeaponId;
        }
        weaponIds.Add(mainWeapon);

        string secWeapon = this.PistolId;
        if (WeaponManager.Instance.CanTryWeapon && WeaponManager.Instance.TryWeaponType == WeaponCategory.Pistols) //是否拥有试用武器
        {
            secWeapon = WeaponManager.Instance.TryWeaponId;
        }
        weaponIds.Add(secWeapon);

        string specialWeapon = this.SecondaryWeaponId;
        if (WeaponManager.Instance.CanTryWeapon && WeaponManager.Instance.TryWeaponType == WeaponCategory.SecondaryWeapons) //是否拥有试用武器
        {
            specialWeapon = WeaponManager.Instance.TryWeaponId;
        }
        weaponIds.Add(specialWeapon);
        return weaponIds;
    }
}
