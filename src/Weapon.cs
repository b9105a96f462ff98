/*
 * Manages the player's equipped gun. OnPreCreateAllWeapon instantiates one persistent object per
 * weapon id up front, and ChangeWeapon puts a fresh Weapon component on the chosen object while
 * carrying over saved ammo counts and power-up flags from the outgoing gun. Each frame, Update
 * waits out pause and a one-second equip delay, tracks the reload animation, then tries target,
 * item, thrown-item and auto-fire shooting in that order, each throttled by CheckShootInterval.
 * BaseShoot fires through Shoot, consumes ammo, then either queues a reload or, for one-shot ids,
 * goes back to the previous gun through UsedWeaponList. Per-id behaviour comes from the static id
 * lists and the value-to-ids tables read by TryFindValueWithDic. The static state (CurUseWeapon,
 * weaponAmmos, allWeapon, UsedWeaponList) is shared by all instances, so the first ChangeWeapon in
 * a scene must pass isIntoScene=true to create weaponAmmos.
 */
using Assets;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour
{
    protected GameObject root;
    /// <summary>
    /// Added to the gun object by Init; ChangeWeapon destroys it on the outgoing object when
    /// switching.
    /// </summary>
    public AimControl aimControl;
    /// <summary>
    /// The "TakeAimHelpLine" child found or created by Init and handed to aimControl.Init.
    /// </summary>
    protected GameObject cube;
    /// <summary>
    /// Assigned only when Init has to create the scene's "bulletRoot" object; if one already
    /// exists, this field keeps its prior value, which is null on a freshly added component.
    /// </summary>
    protected Transform bulletRoot;
    /// <summary>
    /// Animator on the gun; SetReload and SetMultipleReload poll its "Reload" and "Reload Close"
    /// states and scale its speed while reloading.
    /// </summary>
    protected Animator handAnim;
    /// <summary>
    /// Legacy Animation found on "Armature/weapon/Components" by InitUi; Shoot plays it once per
    /// shot when present.
    /// </summary>
    protected Animation weaponAnim;
    /// <summary>
    /// Ids in the order they were equipped. ChangeWeapon appends to it, and
    /// ChangeToLastWeaponWithOnceWeaponShoot pops the last two entries to return to the gun used
    /// before a one-shot weapon.
    /// </summary>
    protected static List<string> UsedWeaponList = new List<string>();
    /// <summary>
    /// Realtime stamp set by Init. Update and CheckShootInterval block for 1 s after it and
    /// OnMyMouseUp for 1.5 s, so a freshly drawn gun cannot fire at once.
    /// </summary>
    public float changeWeaponTime;
    private bool isSnipe;
    public bool IsSnipe
    {
        get
        {
            return this.isSnipe;
        }
    }
    private bool isShotGun;
    public bool IsShotGun
    {
        get
        {
            return this.isShotGun;
        }
    }
    /// <summary>
    /// Capacity from data "Ammo", or 999 for "1052"; used by the UI, IsMaxAmmo and AddAmmo's full
    /// check.
    /// </summary>
    private int ammoMax;
    /// <summary>
    /// Rounds left. It survives switching away and back through weaponAmmos, except for
    /// ONCE_WEAPON_IDS and while infinite ammo is active.
    /// </summary>
    private int ammo;
    public int Ammo
    {
        get
        {
            return this.ammo;
        }
    }
    /// <summary>
    /// Remaining ammo per id, saved when switching away. It is null until a ChangeWeapon call with
    /// isIntoScene=true replaces it with an empty dictionary.
    /// </summary>
    private static Dictionary<string, int> weaponAmmos = null;
    /// <summary>
    /// HUD ammo label, looked up once by InitUi and then kept for every later weapon.
    /// </summary>
    protected static Text ammoText = null;
    /// <summary>
    /// Id to persistent gun object. OnPreCreateAllWeapon and BuildGameObject fill it;
    /// OnClearAllWeapon destroys and empties it.
    /// </summary>
    protected static Dictionary<string, GameObject> allWeapon = new Dictionary<string, GameObject>();
    protected ParticleSystem firePs;
    /// <summary>
    /// Set by pickup 10001 and copied to the next weapon on a switch. While set, BaseShoot does not
    /// consume ammo except for ONCE_WEAPON_IDS.
    /// </summary>
    protected bool isInfiniteAmmo;
    /// <summary>
    /// Set by pickup 10002 and copied on a switch. It multiplies animator speed and reload sound
    /// pitch by FAST_RELOAD_RATE.
    /// </summary>
    protected bool isFastReload;
    /// <summary>
    /// Realtime of the last shot sound that actually played, used by PlayShootAudio's throttle.
    /// </summary>
    protected float lastPlayShootAudioTime;
    /// <summary>
    /// Collects every id from GameDataManager plus the extra ids, then instantiates each listed
    /// prefab from Resources "weapons/&lt;PrefabName&gt;" and keeps it across scene loads in
    /// allWeapon.
    /// </summary>
    public static void OnPreCreateAllWeapon(int[] extraWeaponIds)
    {
        // This only logs; creation continues and entries with the same id are overwritten.
        // OnClearAllWeapon is the call that empties the cache.
        if (Weapon.allWeapon.Count > 0)
        {
            Debug.LogError("Weapon OnPreCreateAllWeapon Fail: not clear");
        }
        List<string> list = new List<string>();
        list.AddRange(GameDataManager.Instance.GetAllWeaponId());
        foreach (int id in extraWeaponIds)
        {
            list.Add(Convert.ToString(id));
        }

        // "1091" is added only when missing, while "1052" on the next line is appended whether or
        // not it is already present.
        if (list.IndexOf("1091") == -1)
        {
            list.Add("1091");
        }
        list.Add("1052");
        foreach (string weaponId in list)
        {
            // These ids have no prefab. Three of them (10001, 10002, 20000) are handled as item
            // pickups in UpdateOnHasItem.
            if (!(weaponId == "10000") && !(weaponId == "10001") && !(weaponId == "10002") && !(weaponId == "20000"))
            {
                Dictionary<string, string> data = WeaponManager.Instance.GetData(Convert.ToString(weaponId), false);
                string prefabName = data["PrefabName"];
                GameObject gameObject = Instantiate(Resources.Load("weapons/" + prefabName)) as GameObject;
                // Keeps the cached gun alive across scene changes so later equips can reuse it.
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                Weapon.allWeapon[weaponId] = gameObject;
            }
        }
    }

    /// <summary>
    /// Destroys every cached gun, resets the cache and the equip history, then asks Unity to
    /// release assets that no longer have references.
    /// </summary>
    public static void OnClearAllWeapon()
    {
        foreach (KeyValuePair<string, GameObject> current in Weapon.allWeapon)
        {
            GameObject value = current.Value;
            if (value != null)
            {
                UnityEngine.Object.Destroy(value);
                // This clears only the loop's local copy; the dictionary entries are removed by
                // the Clear below.
                value = null;
            }
        }
        Weapon.allWeapon.Clear();
        Weapon.UsedWeaponList.Clear();
        // Called after the references are dropped, so the destroyed guns' prefab assets become
        // eligible for unloading.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Lookup order: a gun already parented under GameCamera (renamed "weapon_&lt;id&gt;" by Init),
    /// then the preload cache, then a fresh Resources load as a last resort, which is logged as an
    /// error and kept in the cache.
    /// </summary>
    protected static GameObject BuildGameObject(Dictionary<string, string> data)
    {
        string id = data["ID"];
        GameObject gameObject = null;
        // GameObject.Find returns only active objects, so a gun that was deactivated by an earlier
        // switch is found through the cache below, not here.
        if ((gameObject = GameObject.Find("GameCamera/weapon_" + id)) != null)
        {
            return gameObject;
        }
        if (Weapon.allWeapon.ContainsKey(id))
        {
            return Weapon.allWeapon[id];
        }
        Debug.LogError("Weapon ChangeWeapon Fail: not pre load weapon");
        // Unlike preloaded guns, this fallback instance is not marked DontDestroyOnLoad.
        return Weapon.allWeapon[id] = Instantiate(Resources.Load("weapons/" + data["PrefabName"])) as GameObject;
    }

    /// <summary>
    /// Equips weaponId and returns its new Weapon component. Re-selecting the current id outside
    /// scene entry returns the existing component untouched. Otherwise it saves the outgoing ammo,
    /// records the id, reuses or builds the gun object, strips the old object's per-equip
    /// components, copies the power-up flags, then runs Init and InitUi on the new component.
    /// </summary>
    public static Weapon ChangeWeapon(string weaponId, bool isIntoScene = false)
    {
        Debug.Log("ChangeWeapon: " + weaponId);
        if (!isIntoScene && Weapon.CurUseWeapon != null && Weapon.CurUseWeapon.Id == weaponId)
        {
            return Weapon.CurUseWeapon;
        }
        if (isIntoScene)
        {
            // Entering a scene discards saved ammo, so each gun starts from its data "Ammo" the
            // first time it is equipped there.
            Weapon.weaponAmmos = new Dictionary<string, int>();
        }
        else
        {
            // Requires CurUseWeapon to be set when isIntoScene is false. Init reads this value
            // back when the same id is equipped again.
            Weapon.weaponAmmos[Weapon.CurUseWeapon.Id] = Weapon.CurUseWeapon.ammo;
        }
        Dictionary<string, string> data = WeaponManager.Instance.GetData(weaponId, false);
        string id = data["ID"];
        // Pushed on every real switch. ChangeToLastWeaponWithOnceWeaponShoot relies on the last
        // entry being the current gun.
        Weapon.UsedWeaponList.Add(id);
        GameObject gameObject = Weapon.BuildGameObject(data);
        Weapon weapon = gameObject.AddComponent<Weapon>();
        if (Weapon.CurUseWeapon != null)
        {
            // The old object is deactivated first, so its components stop updating before the
            // deferred Destroy calls remove them. The object itself stays in allWeapon for reuse.
            Weapon.CurUseWeapon.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(Weapon.CurUseWeapon.gameObject.GetComponent<Weapon>());
            UnityEngine.Object.Destroy(Weapon.CurUseWeapon.gameObject.GetComponent<ColliderTest>());
            UnityEngine.Object.Destroy(Weapon.CurUseWeapon.gameObject.GetComponent<AimControl>());
            // Power-ups carry over to the new gun, so a timed effect keeps running after a switch.
            weapon.isInfiniteAmmo = Weapon.CurUseWeapon.isInfiniteAmmo;
            weapon.isFastReload = Weapon.CurUseWeapon.isFastReload;
        }

        Weapon.CurUseWeapon = weapon;
        // Must come before Init because Id and every data lookup read this dictionary.
        Weapon.CurUseWeapon.data = data;
        Weapon.CurUseWeapon.Init();
        Weapon.CurUseWeapon.InitUi();
        // The HUD menu state is 1 when the new gun is in CAN_DISCARD_IDS, otherwise 0.
        HUD.instance.ChangeMenuState((Weapon.CAN_DISCARD_IDS.Contains(Weapon.CurUseWeapon.Id) ? 1 : 0));
        // Activated last, after Init has parented and positioned it and InitUi has set up its
        // visible parts.
        gameObject.SetActive(true);
        return Weapon.CurUseWeapon;
    }

    /// <summary>
    /// ONCE_WEAPON_IDS always count as full. Any other gun is full only when ammo equals ammoMax
    /// exactly.
    /// </summary>
    public bool IsMaxAmmo()
    {
        return Weapon.ONCE_WEAPON_IDS.Contains(this.Id) || this.ammo == this.ammoMax;
    }

    /// <summary>
    /// Fires on release for the five ids that are also in ONCE_WEAPON_IDS, provided they have ammo
    /// and 1.5 s have passed since equip. The per-frame shooting paths skip these ids, so release
    /// is how they fire.
    /// </summary>
    public virtual void OnMyMouseUp()
    {
        if (HUD.instance.IsPause)
        {
            return;
        }
        if (this.Id == "1091" || this.Id == "1092" || this.Id == "1093" || this.Id == "1094" || this.Id == "1062")
        {
            if (this.ammo > 0 && Time.realtimeSinceStartup - this.changeWeaponTime > 1.5f)
            {
                this.BaseShoot(null);
            }

        }
    }

    /// <summary>
    /// Multiplier applied to animator speed and reload pitch while fast reload is active; 2 doubles
    /// both.
    /// </summary>
    protected static int FAST_RELOAD_RATE = 2;
    public bool IsInfiniteAmmo
    {
        get
        {
            return this.isInfiniteAmmo;
        }
    }

    public bool IsFastReload
    {
        get
        {
            return this.isFastReload;
        }
    }

    /// <summary>
    /// Refreshes the ammo text so it stops showing the infinite state.
    /// </summary>
    public virtual void OnInfiniteAmmoEnd()
    {
        this.isInfiniteAmmo = false;
        this.UpdateAmmoUi();
    }

    /// <summary>
    /// Takes effect from the next reload, because the animator speed is only set when a reload
    /// starts.
    /// </summary>
    public virtual void OnFastReloadEnd()
    {
        this.isFastReload = false;
    }

    public virtual void OnUpdateAimControl()
    {
        this.aimControl.Update();
    }

    /// <summary>
    /// Restores the aim control and the resting hand pose. Draw is replayed only for a loaded gun,
    /// because an empty one is waiting on its reload.
    /// </summary>
    public virtual void OnSetAimControlMoveMode()
    {
        this.aimControl.ResetPosition();
        base.transform.localPosition = this.fromPos;
        base.transform.localEulerAngles = Vector3.zero;
        if (this.Ammo > 0)
        {
            this.handAnim.Play("Draw");
        }
    }

    /// <summary>
    /// Releases the trigger, which also resets the spin-up state and stops any running flame.
    /// </summary>
    public virtual void OnGameOver()
    {
        this.TryCloseCanShooting();
    }

    /// <summary>
    /// Looks up the clip for this id and stays silent when there is none. The fire clip is limited
    /// to one play per 0.3 s. For example, shots at 0.0, 0.14 and 0.28 s play once, and the next
    /// sound comes with the first shot at or after 0.3 s.
    /// </summary>
    protected void PlayShootAudio()
    {
        string voice = Weapon.TryFindValueWithDic<string>(Weapon.SHOOT_VOICE, this.Id, "");
        if (voice.Length == 0)
        {
            return;
        }
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        if (voice == "OGG/shoot_special_fire.ogg" && realtimeSinceStartup - this.lastPlayShootAudioTime < 0.3f)
        {
            return;
        }
        SAudio.Instance().PlayEffect(voice, 1f, 4);
        this.lastPlayShootAudioTime = realtimeSinceStartup;
    }

    /// <summary>
    /// Pitch is reloadDur divided by 2.57 and doubled under fast reload. For example, reloadDur
    /// 1.285 gives pitch 0.5, or 1.0 with fast reload.
    /// </summary>
    protected void PlayReloadAudio()
    {
        float pitch = this.reloadDur / 2.57f;
        if (this.isFastReload)
        {
            pitch *= (float)Weapon.FAST_RELOAD_RATE;
        }
        SAudio.Instance().PlayEffect("OGG/reload.ogg", pitch, -1);
    }

    /// <summary>
    /// Plays this id's explosion clip from BULLET_BOOM_VOICE; ids not listed there play nothing.
    /// </summary>
    public void TryPlayBulletBoomAudio()
    {
        string voice = Weapon.TryFindValueWithDic<string>(Weapon.BULLET_BOOM_VOICE, this.Id, "");
        if (voice.Length == 0)
        {
            return;
        }
        SAudio.Instance().PlayEffect(voice, 1f, -1);
    }
    /// <summary>
    /// Reads data["ID"], so it throws KeyNotFoundException until ChangeWeapon assigns the weapon's
    /// data.
    /// </summary>
    public string Id
    {
        get
        {
            return this.data["ID"];
        }
    }

    public string Name
    {
        get
        {
            return this.data["Name"];
        }
    }
    /// <summary>
    /// Defaults to 1 until Init replaces it with data "Attack".
    /// </summary>
    private int atk = 1;
    protected Dictionary<string, string> data = new Dictionary<string, string>();
    public int Atk
    {
        get
        {
            return this.atk;
        }
    }

    /// <summary>
    /// Raw string from the weapon's data table; throws on a missing key.
    /// </summary>
    public string Data(string key)
    {
        return this.data[key];
    }

    /// <summary>
    /// Only id "1007" can freeze. Each call rolls a random number against data "BulletBuffProb", so
    /// "0.25" succeeds on about a quarter of calls.
    /// </summary>
    public bool IsToFreeze()
    {
        return !(this.Id != "1007") && (double)UnityEngine.Random.Range(0f, 1f) <= Convert.ToDouble(this.data["BulletBuffProb"]);
    }

    /// <summary>
    /// "1081" burns on every call; "1026" burns on a roll against data "BulletBuffProb"; every
    /// other id never burns.
    /// </summary>
    public bool IsToBurn()
    {
        return this.Id == "1081" || (!(this.Id != "1026") && (double)UnityEngine.Random.Range(0f, 1f) <= Convert.ToDouble(this.data["BulletBuffProb"]));
    }
    public bool IsToVertigo()
    {
        return this.Id == "1093";
    }
    /// <summary>
    /// 10% of Atk rounded to the nearest integer by Convert.ToInt32. For example, Atk 14 gives 1
    /// and Atk 16 gives 2.
    /// </summary>
    public int GetBurnAffectValue()
    {
        return Convert.ToInt32((float)this.Atk * 0.1f);
    }
    /// <summary>
    /// Uses BULLET_BOOM, which is a different list from BOOM_BULLET_IDS.
    /// </summary>
    public bool IsBoom()
    {
        return Weapon.BULLET_BOOM.Contains(this.Id);
    }
    /// <summary>
    /// Reverse lookup: scans the value-to-ids table and returns the first key whose id list
    /// contains id, or the given default. If an id is listed under several keys (such as "1006" in
    /// HAND_Z_POSITIONS), the result is whichever entry the Dictionary enumerates first.
    /// </summary>
    public static T TryFindValueWithDic<T>(Dictionary<T, List<string>> dic, string id, T value)
    {
        using (Dictionary<T, List<string>>.Enumerator enumerator = dic.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<T, List<string>> current = enumerator.Current;
                if (current.Value.Contains(id))
                {
                    return current.Key;
                }
            }
        }
        return value;
    }
    /// <summary>
    /// Sets up a freshly added component on its gun object. It parents the gun under GameCamera,
    /// attaches the aim helper line and AimNode, adds AimControl and ColliderTest, restores ammo,
    /// and reads hand position, fire interval and reload values for this id.
    /// </summary>
    protected virtual void Init()
    {
        this.atk = Convert.ToInt32(this.data["Attack"]);
        this.changeWeaponTime = Time.realtimeSinceStartup;
        // The name set two lines down, together with this parent, is what lets BuildGameObject
        // find the gun as "GameCamera/weapon_<id>" later.
        base.transform.SetParent(GameObject.Find("GameCamera").transform);
        base.transform.localEulerAngles = Vector3.zero;
        base.transform.name = "weapon_" + this.Id;
        // The gun body is hidden during setup; InitUi turns it back on after hiding the components
        // that start hidden.
        base.transform.Find("Armature/weapon").gameObject.SetActive(false);
        if (GameObject.Find("bulletRoot") == null)
        {
            this.bulletRoot = new GameObject().transform;
            this.bulletRoot.name = "bulletRoot";
            this.bulletRoot.localPosition = new Vector3(0f, 0f, 0f);
        }
        // Cached guns keep the helper line from an earlier equip, so it is created only once per
        // object. In that case cube is the line found.
        if (base.transform.Find("TakeAimHelpLine") == null)
        {
            this.cube = (Instantiate(Resources.Load("weapons/WeaponHelper/TakeAimHelpLine")) as GameObject);
            this.cube.name = "TakeAimHelpLine";
            this.cube.transform.SetParent(base.transform);
            this.cube.transform.localPosition = new Vector3(0f, 0f, 0f);

            // Small fixed tilt so the helper line sits at the same angle as the barrel.
            this.cube.transform.localEulerAngles = new Vector3(-3.8f, 0.52f, 0f);

            this.cube.transform.localScale = new Vector3(1f, 1f, 1f);
            Transform line = this.cube.transform.Find("Line");
            // The line is pushed 100 units forward and stretched to 200 along z. "1081" gets a 0.5
            // thickness instead of 0.08.
            line.localPosition = new Vector3(0.028f, 0, 100f);
            if (this.Id == "1081")
            {
                line.localScale = new Vector3(0.5f, 0.5f, 200f);
            }
            else
            {
                line.localScale = new Vector3(0.08f, 0.08f, 200f);
            }
        }
        else
        {
            this.cube = base.transform.Find("TakeAimHelpLine").gameObject;
        }
        // These flags only ever become true here, but each equip gets a new component, so they
        // always match the current id.
        if (Weapon.SNIPE_IDS.Contains(this.Id))
        {
            this.isSnipe = true;
        }
        if (Weapon.SHOTGUN_IDS.Contains(this.Id))
        {
            this.isShotGun = true;
        }
        // Fresh per equip; ChangeWeapon destroys both components on the outgoing object.
        this.aimControl = base.gameObject.AddComponent<AimControl>();
        base.gameObject.AddComponent<ColliderTest>();
        // Kept on the cached gun after the first equip, so it is created only once per object.
        Transform aimNode = base.transform.Find("AimNode");
        if (aimNode == null)
        {
            aimNode = (Instantiate(Resources.Load("weapons/Aims/AimNode")) as GameObject).transform;
            aimNode.SetParent(base.transform);
            aimNode.name = "AimNode";
        }
        this.aimControl.Init(this.cube.transform, aimNode.transform, this);
        this.aimControl.ResetPosition();
        this.handAnim = base.GetComponent<Animator>();
        // A saved count is reused unless the id is one-shot or infinite ammo is on. A saved 0 sets
        // the flag that makes TrySetReload start a reload on the first unpaused frame after the
        // equip delay. Otherwise the count comes from data "Ammo".
        if (Weapon.weaponAmmos.ContainsKey(this.Id) && !Weapon.ONCE_WEAPON_IDS.Contains(this.Id) && !this.isInfiniteAmmo)
        {
            this.ammo = Weapon.weaponAmmos[this.Id];
            if (this.ammo <= 0)
            {
                this.isNeedReloadFromChangeWeapon = true;
            }
        }
        else if (this.data.ContainsKey("Ammo"))
        {
            this.ammo = Convert.ToInt32(this.data["Ammo"]);
        }
        // Gives an optional WeaponHelper on the prefab a back-reference to the live component.
        WeaponHelper helper = base.GetComponent<WeaponHelper>();
        if (helper != null)
        {
            helper.weapon = this;
        }
        // Defaults are x -0.01, y -0.05, z 0, and z then loses 0.04. For example, "1081" ends up
        // at (-0.04, -0.1, -0.29), and an id found in no table at (-0.01, -0.05, -0.04). fromPos
        // is the pose TryResetReloadPos and OnSetAimControlMoveMode go back to.
        float handX = Weapon.TryFindValueWithDic<float>(Weapon.HAND_X_POSITIONS, this.Id, -0.01f);
        float handY = Weapon.TryFindValueWithDic<float>(Weapon.HAND_Y_POSITIONS, this.Id, -0.05f);
        float handZ = Weapon.TryFindValueWithDic<float>(Weapon.HAND_Z_POSITIONS, this.Id, 0f);
        handZ -= 0.04f;
        this.fromPos = (base.transform.localPosition = new Vector3(handX, handY, handZ));
        // The default interval is 0.3 s, and the listed ids fire 30% faster. For example, "1026"
        // goes from 0.201 to about 0.141 s and "1106" from 0.5 to 0.35 s.
        this.shootIntervel = Weapon.TryFindValueWithDic<float>(Weapon.SHOOT_SPEEDS, this.Id, 0.3f);
        if (this.Id == "1026" || this.Id == "1027" || this.Id == "1034" || this.Id == "1035" || this.Id == "1007" || this.Id == "1014" || this.Id == "1072" || this.Id == "1106" || this.Id == "1107")
        {
            this.shootIntervel *= 0.7f;
        }
        // "1052" gets a fixed 999 rounds and reads no reload data, so reloadRate and reloadDur
        // stay 0. BaseShoot never decrements its ammo.
        if (this.Id == "1052")
        {
            this.ammoMax = (this.ammo = 999);
        }
        else
        {
            this.reloadRate = (float)Convert.ToDouble(this.data["Reload"]);
            this.reloadDur = (float)Convert.ToDouble(this.data["ReloadDuration"]);
            this.ammoMax = Convert.ToInt32(this.data["Ammo"]);
        }
        // Child nodes Bullet1 to Bullet9 are gathered into the effect pool; Push hides each one
        // and Shoot reveals one per shot.
        Transform bulletNode = base.transform.Find("Armature/weapon/Components/Bullet");
        if (bulletNode != null)
        {
            bulletNode.localEulerAngles = new Vector3(-4f, 5f, 0f);
            for (int i = 1; i < 10; i++)
            {
                Transform bullet = bulletNode.Find("Bullet" + i);
                if (bullet != null)
                {
                    this.bulletEffectRoot.Push(bullet);
                }
            }
        }
    }
    /// <summary>
    /// Prepares what is shown for the freshly initialised gun. It hides the optional parts,
    /// re-enables the upgrade parts the weapon's level earns, shows the gun, refreshes the ammo HUD
    /// and plays Draw when loaded.
    /// </summary>
    protected virtual void InitUi()
    {
        if (Weapon.ammoText == null)
        {
            // Resolved once and kept for all later weapons.
            Weapon.ammoText = GameObject.Find("Main Camera/GameCamera/Canvas/HUD/BtnReloadWeapon/Ammo").GetComponent<Text>();
        }
        Transform node = null;
        Transform weaponNode = base.transform.Find("Armature/weapon");
        // Paths missing on a given gun are ignored. Parts left on by a previous equip of this
        // cached object are hidden again here.
        foreach (string path in Weapon.PRE_HIDE_COMPONENTS)
        {
            node = weaponNode.Find(path);
            if (node != null)
            {
                node.gameObject.SetActive(false);
            }
        }
        node = weaponNode.Find("Components");
        if (node != null)
        {
            this.weaponAnim = node.GetComponent<Animation>();
        }
        // The star level is the highest index i from 5 down to 1 with LV strictly above
        // WEAPON_LV_STAR_COUNT[i]. LV 20 passes 15 at i=3, giving 3. LV 5 fails 5 at i=2 and
        // passes 0 at i=1, giving 1. LV 0 passes nothing and stays 0.
        int lv = Convert.ToInt32(this.data["LV"]);
        int starLevel = 0;
        for (int i = Weapon.WEAPON_LV_STAR_COUNT.Count - 1; i > 0; i--)
        {
            if (lv > Weapon.WEAPON_LV_STAR_COUNT[i])
            {
                starLevel = i;
                break;
            }
        }
        List<string> lvUpComponents = Weapon.TryFindValueWithDic<List<string>>(Weapon.LV_UP_CHANGE_INFO, this.Id, new List<string>());
        // Part j is shown when starLevel - 1 > j. For example, LV 20 (star 3) on "1001" shows
        // "Widget" and "Silencer" but not "Scope", which needs LV above 30. Ids listed under the
        // empty key, or not listed at all, show nothing.
        for (int j = 0; j < lvUpComponents.Count; j++)
        {
            if (starLevel - 1 > j)
            {
                node = weaponNode.Find(lvUpComponents[j]);
                if (node != null)
                {
                    node.gameObject.SetActive(true);
                }
            }
        }
        weaponNode.gameObject.SetActive(true);
        this.UpdateAmmoUi();
        // An empty gun skips Draw because it will play Reload instead.
        if (this.ammo > 0)
        {
            this.handAnim.Play("Draw");
        }
    }
    public static readonly List<string> NO_SHOW_SPARK_PARTICLES_IDS = new List<string>
    {
       "1007",
       "1014",
       "1026",
       "1027",
       "1034",
       "1035",
       "1071",
       "1072",
       "1081",
       "1106",
       "1107",
       "10311",
       "1091",
       "1092",
       "1093",
       "1094",
       "1095"
    };
    /// <summary>
    /// Shoot sends these ids through ShootTrueBullet (a projectile, or the flame for "1081") and
    /// every other id through the hit-scan ShootFalseBullet.
    /// </summary>
    public static readonly List<string> TRUE_BULLET_IDS = new List<string>
    {
        "1007",
        "1014",
        "1026",
        "1034",
        "1035",
        "1061",
        "1062",
        "1071",
        "1072",
        "1081",
        "1106",
        "1107",
        "1091",
        "1092",
        "1093",
        "1094",
        "1095"
    };
    /// <summary>
    /// ShowHitExplodeEffect gives the explosion for these ids a BulletColliderListen: "1072" gets
    /// LONG_HURT_BOOM mode and the rest RPG_BOOM.
    /// </summary>
    public static readonly List<string> BOOM_BULLET_IDS = new List<string>
    {
        "1061",
        "1062",
        "1071",
        "1072",
        "1091",
        "1093",
        "1092",
        "1094"
    };
    public static readonly List<string> WAIT_BOOM_BULLET_IDS = new List<string>
    {
        "1092",
        "1094",
        "1095"
    };
    /// <summary>
    /// These ids fire only on release and are skipped by every per-frame shooting path. They get no
    /// SetReload handling, always count as full, and switch back to the previous gun after firing.
    /// </summary>
    public static readonly List<string> ONCE_WEAPON_IDS = new List<string>
    {
        "1091",
        "1092",
        "1093",
        "1094",
        "1062"
    };
    /// <summary>
    /// Chooses HUD menu state 1 in ChangeWeapon.
    /// </summary>
    public static readonly List<string> CAN_DISCARD_IDS = new List<string>
    {
        "1081",
        "1091",
        "1093",
        "1092",
        "1094",
        "1062"
    };
    /// <summary>
    /// Like the other float-keyed tables, the key is the value and the list holds the ids that use
    /// it, read through TryFindValueWithDic. Init then subtracts a further 0.04 from this z value.
    /// </summary>
    public static readonly Dictionary<float, List<string>> HAND_Z_POSITIONS = new Dictionary<float, List<string>>
    {
        {
            0.04f,
            new List<string>
            {
                "1001",
                "1003",
                "1005",
                "1006",
                "1022"
            }
        },

        {
            -0.05f,
            new List<string>
            {
                "1006",
                "1071",
                "1072"
            }
        },
        {
            -0.1f,
            new List<string>
            {
                "1012",
                "1013",
                "1041",
                "10132"
            }
        },
        {
            -0.04f,
            new List<string>
            {
                "1052"
            }
        },
        {
            -0.25f ,
            new List<string>
            {
                "1081"
            }
        }
    };
    public static readonly Dictionary<float, List<string>> HAND_Y_POSITIONS = new Dictionary<float, List<string>>
    {
        {
            -0.1f,
            new List<string>
            {
                "1081"
            }
        }
    };
    public static readonly Dictionary<float, List<string>> HAND_X_POSITIONS = new Dictionary<float, List<string>>
    {
        {
            -0.03f ,
            new List<string>
            {
                "1052"
            }
        },
        {
            -0.04f,
            new List<string>
            {
                "1091",
                "1092",
                "1093",
                "1081"
            }
        }
    };
    /// <summary>
    /// Minimum seconds between shots, compared by CheckShootInterval; ids not listed use 0.3. Init
    /// shortens some of these by 30%.
    /// </summary>
    public static readonly Dictionary<float, List<string>> SHOOT_SPEEDS = new Dictionary<float, List<string>>
    {
        {
            2.3f,
            new List<string>
            {
                "1071",
                "1072"
            }
        },
        {
            0.201f,
            new List<string>
            {
                "1031",
                "10310",
                "10311",
                "10312",
                "1042",
                "1026",
                "1014",
                "1027",
                "1035",
                "1034"
            }
        },
        {
            0.18f,
            new List<string>
            {
                "1032",
                "10321",
                "10322"
            }
        },
        {
            0.15f,
            new List<string>
            {
                "1022",
                "10221",
                "10222",
                "1025",
                "10251",
                "10252",
                "1033",
                "10331",
                "10332",
                "1051",
                "1052"
            }
        },
        {
            0.5f ,
            new List<string>
            {
                "1103",
                "1106",
                "1107"
            }
        },
        {
            1.3f ,
            new List<string>
            {
                "1101",
                "11011",
                "11012"
            }
        },
        {
            0.8f,
            new List<string>
            {
                "1011",
                "1012",
                "1013",
                "10131",
                "10132",
                "1041"
            }
        },
        {
            0.2f,
            new List<string>
            {
                "1001",
                "10011",
                "10012",
                "1003",
                "1007"
            }
        },
        {
            0.3f,
            new List<string>
            {
                "1005",
                "1006"
            }
        },
        {
            0.12f,
            new List<string>
            {
                "1081"
            }
        }
    };
    public static readonly Dictionary<string, List<string>> AIM_POINT_SCALES = new Dictionary<string, List<string>>
    {
        {
            "AimScaleBig1",
            new List<string>
            {
                "1022",
                "1025",
                "1031",
                "1032",
                "1033",
                "1042",
                "1051",
                "10221",
                "10222",
                "10251",
                "1027",
                "10252",
                "10311",
                "10312",
                "10321",
                "10322",
                "10331",
                "10332",
                "10310",
                "1014",
                "1026"
            }
        },
        {
            "AimScaleBig2",
            new List<string>
            {
                "1011",
                "1012",
                "1013",
                "10131",
                "10132",
                "1034"
            }
        }
    };
    /// <summary>
    /// These ids use SetMultipleReload, wait 0.8 s in ReadyReload, and keep their ammo count when
    /// BaseReload starts. AddAmmo fills them, and Draw plays when they are full.
    /// </summary>
    public static readonly List<string> MULTIPLE_RELOAD_IDS = new List<string>
    {
        "1012" ,
        "1013" ,
        "1041" ,
        "1101",
        "10131",
        "10132",
        "11011",
        "11012"
    };
    public static readonly Dictionary<Bullet.BulletOffset, List<string>> TRUE_BULLET_OFFSETS = new Dictionary<Bullet.BulletOffset, List<string>>
    {
        {
            new Bullet.BulletOffset(0f, 0.2f, 15f, 9f),
            new List<string>
            {
                "1091",
                "1092",
                "1093"
            }
        },

        {
            new Bullet.BulletOffset(0.95f, -0.5f, 13f, 1f),
            new List<string>
            {
                "1007",
                "1072"
            }
        },

        {
            new Bullet.BulletOffset(0.5f, -0.5f, 15f, 1f),
            new List<string>
            {
                "1014",
                "1034"
            }
        },


        {
            new Bullet.BulletOffset(0.7f, -0.8f, 15f, 1f),
            new List<string>
            {
                "1026"
            }
        },


        {
            new Bullet.BulletOffset(0.5f, -0.7f, 15f, 1f),
            new List<string>
            {
                "1035",
                "1071"
            }
        },


        {
            new Bullet.BulletOffset(0f, -1.5f, 2f, 1f),
            new List<string>
            {
                "1106",
                "1107",
                "1103",
                "1101",
                "11011",
                "11012"
            }
        }
    };
    /// <summary>
    /// Sets IsSnipe. Shoot skips AimControl.OnWeaponShoot for these ids, and BaseReload resets
    /// their aim state before the reload animation.
    /// </summary>
    public static readonly List<string> SNIPE_IDS = new List<string>
    {
        "1101",
        "1103",
        "1106",
        "1107",
        "11011",
        "11012"
    };
    public static readonly Dictionary<Vector3, List<string>> SNIPE_AIM_POSTIONS = new Dictionary<Vector3, List<string>>
    {
        {
            new Vector3(-0.0528f, -0.045f, -0.1f),
            new List<string>
            {
                "1101",
                "11011",
                "11012"
            }
        },
        {
            new Vector3(-0.0427f, -0.04f, -0.068f),
            new List<string>
            {
                "1103"
            }
        },       
        {
            new Vector3(-0.042f, -0.053f, -0.068f),
            new List<string>
            {
                "1106"
            }
        },
        {
            new Vector3(-0.042f, -0.0455f, -0.075f),
            new List<string>
            {
                "1107"
            }
        }
    };
    /// <summary>
    /// Sets IsShotGun and switches ShootFalseBullet to the ShotgunBox prefab, both on a target and
    /// in free fire.
    /// </summary>
    public static readonly List<string> SHOTGUN_IDS = new List<string>
    {
        "1011",
        "1012",
        "1013",
        "10131",
        "10132"
    };
    /// <summary>
    /// ShowHitSceneEffect gives the scenery hit effect for these ids a BulletColliderListen in
    /// RPG_BOOM mode.
    /// </summary>
    public static readonly List<string> HIT_SCENE_HAS_ATK_IDS = new List<string>
    {
        "1062",
        "1071",
        "1072",
        "1091",
        "1093"
    };
    public static readonly Dictionary<List<float>, List<string>> MULTIPLY_RELOAD_TIMES = new Dictionary<List<float>, List<string>>
    {
        {
            new List<float>
            {
                1.1685f,
                1.0341f,
                1.0176f,
                1.272f,
                0.4379f,
                1.572f
            },
            new List<string>
            {
                "1071"
            }
        },

        {
            new List<float>
            {
                0.8f,
                0.8f,
                0.8f,
                0.8f,
                0.8f,
                0.8f
            },
            new List<string>
            {
                "1012"
            }
        },

        {
            new List<float>
            {
                1f,
                1f,
                1f,
                1f,
                1f,
                1f,
                1f,
                1f
            },
            new List<string>
            {
                "1013",
                "10131",
                "10132"
            }
        },

        {
            new List<float>
            {
                1.1f,
                1.1f,
                1.1f,
                1.1f,
                1.1f,
                1.1f
            },
            new List<string>
            {
                "1041"
            }
        },

        {
            new List<float>
            {
                1.3f,
                1.3f,
                1.3f,
                1.3f,
                1.3f,
                1.3f
            },
            new List<string>
            {
                "1101",
                "11011",
                "11012"
            }
        },

        {
            new List<float>
            {
                1f,
                1f
            },
            new List<string>
            {
                "1011"
            }
        }
    };

    /// <summary>
    /// Read by PlayShootAudio. Only the entry with the fire clip is rate-limited.
    /// </summary>
    public static readonly Dictionary<string, List<string>> SHOOT_VOICE = new Dictionary<string, List<string>>
    {
        {
            "OGG/shoot_pull.ogg",
            new List<string>
            {
                "1091",
                "1093"
            }
        },

        {
            "OGG/shoot_rpg.ogg",
            new List<string>
            {
                "1062",
                "1071"
            }
        },

        {
            "OGG/shoot_akm.ogg",
            new List<string>
            {
                "1031",
                "10310",
                "10311",
                "10312",
                "1041",
                "1042"
            }
        },

        {
            "OGG/shoot_m416.ogg",
            new List<string>
            {
                "1032",
                "10321",
                "10322"
            }
        },

        {
            "OGG/shoot_mp5.ogg",
            new List<string>
            {
                "1022",
                "10221",
                "10222",
                "1025",
                "10251",
                "10252",
                "1033",
                "10331",
                "10332",
                "1051",
                "1052"
            }
        },

        {
            "OGG/shoot_snipe.ogg",
            new List<string>
            {
                "1103",
                "1106",
                "1107"
            }
        },

        {
            "OGG/shoot_snipe_big.ogg",
            new List<string>
            {
                "1101",
                "11011",
                "11012"
            }
        },

        {
            "OGG/shoot_shotgun.ogg",
            new List<string>
            {
                "1011",
                "1012",
                "1013",
                "10131",
                "10132"
            }
        },

        {
            "OGG/shoot_handgun.ogg",
            new List<string>
            {
                "1001",
                "10011",
                "10012",
                "1003"
            }
        },

        {
            "OGG/shoot_revolver.ogg",
            new List<string>
            {
                "1005",
                "1006"
            }
        },

        {
            "OGG/shoot_special_light.ogg",
            new List<string>
            {
                "1034"
            }
        },

        {
            "OGG/shoot_special_drak.ogg",
            new List<string>
            {
                "1027",
                "1035"
            }
        },

        {
            "OGG/shoot_special_ice.ogg",
            new List<string>
            {
                "1007"
            }
        },

        {
            "OGG/shoot_special_fire.ogg",
            new List<string>
            {
                "1026",
                "1081"
            }
        },

        {
            "OGG/shoot_special_thunder.ogg",
            new List<string>
            {
                "1014",
                "1072"
            }
        }
    };
    /// <summary>
    /// Read by TryPlayBulletBoomAudio.
    /// </summary>
    public static readonly Dictionary<string, List<string>> BULLET_BOOM_VOICE = new Dictionary<string, List<string>>
    {
        {
            "OGG/boom_rpg.ogg",
            new List<string>
            {
                "1062",
                "1071",
                "1091",
                "1092",
                "1093"
            }
        },

        {
            "OGG/boom_thunderstorm_2.ogg",
            new List<string>
            {
                "1072"
            }
        }
    };
    public static readonly List<string> BULLET_BOOM = new List<string>
    {
        "1062",
        "1071",
        "1091",
        "1092"
    };
    /// <summary>
    /// Each key is an ordered list of part paths under "Armature/weapon", unlocked one by one as
    /// the star level rises. The keys are List instances, so entries can only be reached by
    /// scanning values through TryFindValueWithDic, never by key equality.
    /// </summary>
    public static readonly Dictionary<List<string>, List<string>> LV_UP_CHANGE_INFO = new Dictionary<List<string>, List<string>>
    {
        {
            new List<string>
            {
                "Widget",
                "Silencer",
                "Scope"
            },
            new List<string>
            {
                "1001",
                "10011",
                "10012",
                "1003",
                "1013",
                "10131",
                "10132",
                "1022",
                "10221",
                "10222",
                "1025",
                "10251",
                "10252",
                "1026",
                "1027",
                "1031",
                "10310",
                "10311",
                "10312",
                "1032",
                "10321",
                "10322",
                "1033",
                "10331",
                "10332",
                "1034",
                "1035",
                "1072"
            }
        },

        {
            new List<string>
            {
                "Widget",
                "Scope"
            },
            new List<string>
            {
                "1014",
                "1041",
                "1042",
                "1051"
            }
        },

        {
            new List<string>
            {
                "Widget",
                "Silencer"
            },
            new List<string>
            {
                "1106",
                "1107"
            }
        },

        {
            new List<string>
            {
                "Scope"
            },
            new List<string>
            {
                "1007"
            }
        },

        {
            new List<string>
            {
                "mag/Widget",
                "mag/Scope"
            },
            new List<string>
            {
                "1071"
            }
        },

        {
            new List<string>
            {
                "Silencer"
            },
            new List<string>
            {
                "1101",
                "11011",
                "11012",
                "1103"
            }
        },

        {
            new List<string>(),
            new List<string>
            {
                "1005",
                "1006",
                "1011",
                "1012",
                "1052",
                "1062",
                "1081",
                "1091",
                "1092",
                "1093"
            }
        }
    };
    public static readonly Dictionary<string, List<string>> AIM_STYLE = new Dictionary<string, List<string>>
    {
        {
            "weapons/Aims/shouqiang",
            new List<string>
            {
                "1001",
                "10011",
                "10012",
                "1003"
            }
        },
        {
            "weapons/Aims/chongfengqiang",
            new List<string>
            {
                "1022",
                "10221",
                "10222",
                "1025",
                "10251",
                "10252",
                "1033",
                "10331",
                "10332",
                "1051"
            }
        },
        {
            "weapons/Aims/touzhenlei",
            new List<string>
            {
                "1091",
                "1092",
                "1093"
            }
        },
        {
            "weapons/Aims/huojiandan",
            new List<string>
            {
                "1062",
                "1071"
            }
        },
        {
            "weapons/Aims/chongfengqiang ",
            new List<string>
            {
                "1031",
                "10310",
                "10311",
                "10312",
                "1041",
                "1042"
            }
        },
        {
            "weapons/Aims/chongfengqiang  ",
            new List<string>
            {
                "1032",
                "10321",
                "10322"
            }
        },
        {
            "weapons/Aims/juji",
            new List<string>
            {
                "1103",
                "1106",
                "1107"
            }
        },
        {
            "weapons/Aims/juji ",
            new List<string>
            {
                "1101",
                "11011",
                "11012"
            }
        },
        {
            "weapons/Aims/sandanqiang",
            new List<string>
            {
                "1011",
                "1012",
                "1013",
                "10131",
                "10132"
            }
        },
        {
            "weapons/Aims/teshuqiang_3",
            new List<string>
            {
                "1005",
                "1006"
            }
        },
        {
            "weapons/Aims/teshuqiang_1",
            new List<string>
            {
                "1007",
                "1026",
                "1081"
            }
        },
        {
            "weapons/Aims/teshuqiang_2",
            new List<string>
            {
                "1014",
                "1072",
                "1027",
                "1035",
                "1034"
            }
        },
        {
            "weapons/Aims/zuolun",
            new List<string>
            {
                "1052"
            }
        }
    };
    public static readonly Dictionary<string, List<string>> AIM_KILL_STYLE = new Dictionary<string, List<string>>
    {

        {
            "weapons/Aims/jisha",
            new List<string>
            {
                "weapons/Aims/chongfengqiang",
                "weapons/Aims/huojiandan",
                "weapons/Aims/teshuqiang_1",
                "weapons/Aims/teshuqiang_2"
            }
        }
    };
    public static readonly Dictionary<float, List<string>> HAND_MOVE_Y_WITH_AROUND = new Dictionary<float, List<string>>
    {
        {
            -0.004f,
            new List<string>
            {
                "1052",
                "1012",
                "1013",
                "1041",
                "1072",
                "10131",
                "10132"
            }
        }
    };
    /// <summary>
    /// The key is nullable so TrySetReloadPos can pass null as the default, which means the id has
    /// no reload pose.
    /// </summary>
    public static readonly Dictionary<Vector3?, List<string>> RELOAD_HAND_POS = new Dictionary<Vector3?, List<string>>
    {
        {
            new Vector3?(new Vector3(0.01f, -0.05f, 0)),
            new List<string>{
                "1012",
                "1013",
                "1041",
                "1071",
                "10131",
                "10132"
            }
        },
    };
    /// <summary>
    /// The one weapon whose component is live. The shooting, reloading and switching code reads it
    /// as the current gun.
    /// </summary>
    public static Weapon CurUseWeapon = null;
    /// <summary>
    /// Resting hand position computed by Init and restored after a reload pose.
    /// </summary>
    public Vector3 fromPos = Vector3.zero;
    protected Weapon.BulletEffectRoot bulletEffectRoot = new Weapon.BulletEffectRoot();
    /// <summary>
    /// Paths relative to "Armature/weapon", hidden at each InitUi before the level-based parts are
    /// re-enabled.
    /// </summary>
    protected static List<string> PRE_HIDE_COMPONENTS = new List<string>
    {
        "Components/Light Flash",
        "Components/Muzzle Flash Holder",
        "Components/Muzzle Spawnpoint",
        "Components/Spark Particles",
        "Components/Bullet Tracer Particles",
        "slider",
        "Scope",
        "Widget",
        "Silencer"
    };
    /// <summary>
    /// Level thresholds indexed by star count. The loop stops above index 0, so the first 0 is
    /// never compared.
    /// </summary>
    protected static List<int> WEAPON_LV_STAR_COUNT = new List<int>
    {
        0,
        0,
        5,
        15,
        30,
        60
    };
    /// <summary>
    /// Set by Init when a restored ammo count is 0. TrySetReload clears it and starts a reload
    /// once.
    /// </summary>
    private bool isNeedReloadFromChangeWeapon;
    /// <summary>
    /// True while the animator is in the reload state, so the speed, pose and event setup run once
    /// per reload.
    /// </summary>
    protected bool reloading;
    protected float reloadRate;
    protected float reloadDur;
    /// <summary>
    /// True while the reload hand pose is applied. TryResetReloadPos uses it to undo the pose only
    /// once.
    /// </summary>
    protected bool isSetedReloadPos;
    public bool IsSetedReloadPos
    {
        get
        {
            return this.isSetedReloadPos;
        }
    }
    /// <summary>
    /// True while the looping flame of "1081" is running; TryCloseCanShooting turns it off.
    /// </summary>
    private bool shootingFireBullet;
    private ParticleSystem fireBulletPs;
    private FireBulletColliderListen fireBulletListen;
    /// <summary>
    /// Spin-up state for "1052": 0 is idle, a positive value is the realtime spin-up started, and
    /// -1 means spun up and ready to fire.
    /// </summary>
    protected float on1052BeginTime;
    protected float shootIntervel;
    /// <summary>
    /// Realtime of the last accepted shot, stamped by CheckShootInterval.
    /// </summary>
    private float lastShootTime;
    /// <summary>
    /// Trigger-held flag. Update runs the shooting paths only while it is set.
    /// </summary>
    private bool isCanShooting;
    public float ReloadRate
    {
        get
        {
            return this.reloadRate;
        }
    }

    /// <summary>
    /// Runs on every unpaused frame after the equip delay. It starts a deferred reload once, then
    /// hands the animator watching to the reload handler for this id. ONCE_WEAPON_IDS get no
    /// handler.
    /// </summary>
    protected virtual void TrySetReload()
    {
        if (this.isNeedReloadFromChangeWeapon)
        {
            this.isNeedReloadFromChangeWeapon = false;
            this.Reload();
        }
        if (Weapon.MULTIPLE_RELOAD_IDS.Contains(this.Id))
        {
            this.SetMultipleReload();
        }
        else if (!Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
        {
            this.SetReload();
        }
    }
    /// <summary>
    /// On the first frame in "Reload" it applies the reload pose and sets the animator speed to
    /// reloadRate, doubled under fast reload (1.5 becomes 3). It makes sure the clip has an
    /// OnReloadEnd event, which refills the ammo. On leaving the state it sets the speed back to 1.
    /// </summary>
    protected virtual void SetReload()
    {
        if (this.handAnim.GetCurrentAnimatorStateInfo(0).IsName("Reload"))
        {
            if (!this.reloading)
            {
                this.reloading = true;
                this.TrySetReloadPos();
                AnimatorClipInfo[] currentAnimatorClipInfo = this.handAnim.GetCurrentAnimatorClipInfo(0);
                // reloading is already true, so the setup is not retried during this reload even
                // though it stopped early.
                if (currentAnimatorClipInfo.Length == 0)
                {
                    return;
                }
                AnimationClip clip = currentAnimatorClipInfo[0].clip;
                this.handAnim.speed = ((!this.isFastReload) ? this.reloadRate : ((float)Weapon.FAST_RELOAD_RATE * this.reloadRate));
                bool hasEndEvent = false;
                AnimationEvent[] events = clip.events;
                for (int i = 0; i < events.Length; i++)
                {
                    AnimationEvent animationEvent = events[i];
                    if (animationEvent.functionName == "OnReloadEnd")
                    {
                        hasEndEvent = true;
                        break;
                    }
                }
                // AddEvent changes the clip asset, so the check above stops later reloads from
                // adding duplicates. The event sits at 90% of the clip, or at its start for
                // "1062".
                if (!hasEndEvent)
                {
                    AnimationEvent e = new AnimationEvent
                    {
                        time = clip.length * 0.9f
                    };
                    if (this.Id == "1062")
                    {
                        e.time = 0f;
                    }
                    e.functionName = "OnReloadEnd";
                    clip.AddEvent(e);
                    return;
                }
            }
        }
        else if (this.reloading)
        {
            this.reloading = false;
            this.handAnim.speed = 1f;
        }
    }
    /// <summary>
    /// Speed is raised when "Reload" is entered. When "Reload Close" is reached, the speed goes
    /// back to 1 and the close clip gets an OnReloadEnd event at 90% of its length if it has none.
    /// </summary>
    protected virtual void SetMultipleReload()
    {
        if (this.handAnim.GetCurrentAnimatorStateInfo(0).IsName("Reload"))
        {
            if (!this.reloading)
            {
                this.reloading = true;
                this.TrySetReloadPos();
                this.handAnim.speed = ((!this.isFastReload) ? this.reloadRate : ((float)Weapon.FAST_RELOAD_RATE * this.reloadRate));
            }
        }
        else if (this.handAnim.GetCurrentAnimatorStateInfo(0).IsName("Reload Close"))
        {
            if (this.reloading)
            {
                this.reloading = false;
                this.handAnim.speed = 1f;
                AnimatorClipInfo[] currentAnimatorClipInfo = this.handAnim.GetCurrentAnimatorClipInfo(0);
                if (currentAnimatorClipInfo.Length == 0)
                {
                    return;
                }
                AnimationClip clip = currentAnimatorClipInfo[0].clip;
                bool hasEndEvent = false;
                AnimationEvent[] events = clip.events;
                for (int i = 0; i < events.Length; i++)
                {
                    AnimationEvent animationEvent = events[i];
                    if (animationEvent.functionName == "OnReloadEnd")
                    {
                        hasEndEvent = true;
                        break;
                    }
                }
                if (!hasEndEvent)
                {
                    AnimationEvent endEvent = new AnimationEvent();
                    endEvent.time = clip.length * 0.9f;
                    endEvent.functionName = "OnReloadEnd";
                    clip.AddEvent(endEvent);
                }
            }
        }
    }
    protected virtual void SetOnceReload()
    {
    }
    /// <summary>
    /// Applies the reload hand pose once per reload, for ids in RELOAD_HAND_POS only. For example,
    /// "1012" moves to (0.01, -0.05, 0).
    /// </summary>
    public virtual void TrySetReloadPos()
    {
        if (this.isSetedReloadPos)
        {
            return;
        }
        Vector3? reloadPos = Weapon.TryFindValueWithDic<Vector3?>(Weapon.RELOAD_HAND_POS, this.Id, null);
        if (!reloadPos.HasValue)
        {
            return;
        }
        base.transform.localPosition = reloadPos.Value;
        this.isSetedReloadPos = true;
    }
    /// <summary>
    /// Returns the hands to fromPos. Called on each shot and when AddAmmo fills the gun.
    /// </summary>
    public virtual void TryResetReloadPos()
    {
        if (!this.isSetedReloadPos)
        {
            return;
        }
        this.isSetedReloadPos = false;
        base.transform.localPosition = this.fromPos;
    }
    public void Reload()
    {
        base.StartCoroutine(this.BaseReload());
    }

    /// <summary>
    /// Snipers wait 0.2 s and drop out of scope first. Most guns then empty to 0 and play the
    /// reload sound, and OnReloadEnd refills them later. "1071" and MULTIPLE_RELOAD_IDS keep their
    /// count here.
    /// </summary>
    protected IEnumerator BaseReload()
    {
        if (this.IsSnipe)
        {
            yield return new WaitForSeconds(0.2f);
            AimControl.Instance.SwitchAimState(AimControl.AIM_STATE.DEFAULT);
        }
        this.handAnim.Play("Reload");
        if (this.Id != "1071" && !Weapon.MULTIPLE_RELOAD_IDS.Contains(this.Id))
        {
            this.ammo = 0;
            this.UpdateAmmoUi();
            this.PlayReloadAudio();
        }
        HUD.instance.PlayReloadUiAni();
        yield break;
    }

    /// <summary>
    /// Called by name from the OnReloadEnd animation event. It refills to data "Ammo", or to 1 when
    /// that key is missing.
    /// </summary>
    private void OnReloadEnd()
    {
        this.ammo = (this.data.ContainsKey("Ammo") ? Convert.ToInt32(this.data["Ammo"]) : 1);
        this.UpdateAmmoUi();
        this.aimControl.Update();
    }

    private void OnOnceReloadEnd()
    {
    }

    /// <summary>
    /// Adds rounds and refreshes the HUD. Going over ammoMax only logs, and the higher count is
    /// kept. Reaching the max exactly ends the reload pose and plays Draw: max 6, ammo 5,
    /// AddAmmo(1) gives 6 and plays Draw.
    /// </summary>
    public void AddAmmo(int count)
    {
        this.ammo += count;
        this.UpdateAmmoUi();
        this.aimControl.Update();
        if (this.ammo > this.ammoMax)
        {
            Debug.LogError("Weapon AddAmmo Fail: ammo > ammoMax");
            return;
        }
        if (this.ammo == this.ammoMax)
        {
            this.TryResetReloadPos();
            this.handAnim.Play("Draw");
        }
    }

    private void UpdateAmmoUi()
    {
        HUD.instance.RefreshAmmoText(this.ammo, this.ammoMax, this.isInfiniteAmmo);
    }

    /// <summary>
    /// Order matters: fire, vibrate, drop any reload pose, consume ammo, then pick the follow-up
    /// from the id and the ammo left.
    /// </summary>
    protected virtual void BaseShoot(SZombieMuscle target)
    {
        this.Shoot(target);
        STools.OnVibrator();
        this.TryResetReloadPos();
        if (this.Id != "1052")
        {
            // Infinite ammo spares ordinary guns but not ONCE_WEAPON_IDS.
            if (!this.isInfiniteAmmo || Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
            {
                this.ammo--;
                if (this.Id == "1081")
                {
                    // "1081" uses 5 rounds per shot, so 100 becomes 95.
                    this.ammo -= 4;
                }
                this.UpdateAmmoUi();
            }
        }

        // "1062", and "1081" once empty, switch back after 0.5 s without spawning a bullet. Other
        // one-shot ids wait 0.8 s, spawn their projectile, then switch. Ordinary guns reload when
        // empty.
        if (this.Id == "1062" || (this.Id == "1081" && this.ammo <= 0))
        {
            base.StartCoroutine(this.ChangeToLastWeaponWithOnceWeaponShoot(-1f, 0.5f));
        }
        else if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
        {
            base.StartCoroutine(this.ChangeToLastWeaponWithOnceWeaponShoot(0.8f, 0.5f));
        }
        else if (this.ammo <= 0)
        {
            base.StartCoroutine(this.ReadyReload());
        }
    }

    protected IEnumerator ReadyReload()
    {
        // Multi-reload guns wait 0.8 s after the last shot; the others reload at the end of the
        // current frame.
        if (Weapon.MULTIPLE_RELOAD_IDS.Contains(this.Id))
        {
            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        this.Reload();
        yield break;
    }

    /// <summary>
    /// -1 for the first delay skips both the wait and the delayed projectile. After the second
    /// delay it reports the use, removes the current id and the one before it from UsedWeaponList,
    /// and re-equips that earlier id, which ChangeWeapon adds back. For example, [1001, 1091]
    /// becomes [1001] with 1001 equipped. It needs at least two entries.
    /// </summary>
    protected IEnumerator ChangeToLastWeaponWithOnceWeaponShoot(float one = 0.8f, float two = 0.5f)
    {
        if (one != -1f)
        {
            yield return new WaitForSeconds(one);
            (Instantiate(Resources.Load(this.data["BulletName"])) as GameObject).AddComponent<Bullet>().Init(this.bulletRoot, this, 1.5f, false);
        }

        yield return new WaitForSeconds(two);
        WeaponManager.Instance.UsedSpecialWeapon(this.Id);
        int count = Weapon.UsedWeaponList.Count;
        Weapon.UsedWeaponList.RemoveAt(count - 1);
        string weaponId = Weapon.UsedWeaponList[count - 2];
        Weapon.UsedWeaponList.RemoveAt(count - 2);
        Weapon.ChangeWeapon(weaponId, false);
        yield break;
    }

    /// <summary>
    /// Returns at once when data has no "HitActorName". Otherwise it spawns the common hit effect
    /// on the hit muscle, then the weapon's own effect when it is non-empty and differs from the
    /// common path.
    /// </summary>
    public virtual void ShowHitActorEffect(SZombieMuscle muscle)
    {
        if (!this.data.ContainsKey("HitActorName"))
        {
            return;
        }
        string commonPath = "Effects/RawArts/1001/effects_1001_04";
        if (commonPath.Length > 0)
        {
            GameObject gameObject = Instantiate(Resources.Load(commonPath)) as GameObject;
            gameObject.transform.SetParent(muscle.transform);
            gameObject.transform.localPosition = Vector3.zero;
        }
        string hitActorName = this.data["HitActorName"];
        if (hitActorName.Length > 0 && hitActorName != commonPath)
        {
            GameObject hitActorEffect = Instantiate(Resources.Load(hitActorName)) as GameObject;
            hitActorEffect.transform.SetParent(muscle.transform);
            hitActorEffect.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Spawns the explosion at the muscle with zero local pose. For "1072", SetParent keeps its
    /// world position but moves it under bulletRoot, so it stops following the muscle.
    /// </summary>
    public virtual void ShowHitExplodeEffect(SZombieMuscle muscle)
    {
        GameObject gameObject = Instantiate(Resources.Load(this.data["HitExplodeName"])) as GameObject;
        gameObject.transform.SetParent(muscle.transform);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localEulerAngles = Vector3.zero;
        if (this.Id == "1072")
        {
            gameObject.transform.SetParent(this.bulletRoot);
        }
        if (Weapon.BOOM_BULLET_IDS.Contains(this.Id))
        {
            BulletColliderListen bulletColliderListen = gameObject.AddComponent<BulletColliderListen>();
            bulletColliderListen.FromWeapon = this;
            if (this.Id == "1072")
            {
                bulletColliderListen.Type = BulletColliderListen.Mode.LONG_HURT_BOOM;
            }
            else
            {
                bulletColliderListen.Type = BulletColliderListen.Mode.RPG_BOOM;
            }
        }
    }
    /// <summary>
    /// Spawns the data "HitSceneName" effect under parent; a missing or empty name spawns nothing.
    /// </summary>
    public virtual void ShowHitSceneEffect(Transform parent)
    {
        string hitSceneName = this.data.ContainsKey("HitSceneName") ? this.data["HitSceneName"] : "";
        if (hitSceneName.Length > 0)
        {
            GameObject gameObject = Instantiate(Resources.Load(hitSceneName)) as GameObject;
            gameObject.transform.SetParent(parent);
            gameObject.transform.localPosition = Vector3.zero;
            if (Weapon.HIT_SCENE_HAS_ATK_IDS.Contains(this.Id))
            {
                BulletColliderListen bulletColliderListen = gameObject.transform.gameObject.AddComponent<BulletColliderListen>();
                bulletColliderListen.FromWeapon = this;
                bulletColliderListen.Type = BulletColliderListen.Mode.RPG_BOOM;
            }
        }
    }

    /// <summary>
    /// "1081" finds its flame particles and collider once, then starts the looping flame on the
    /// first call of each trigger hold. ONCE_WEAPON_IDS other than "1062" only play "Hold", and
    /// their projectile comes later from ChangeToLastWeaponWithOnceWeaponShoot. Everything else
    /// spawns a BulletName projectile: speed 0.5 for "1106" and "1107", 1 for "1071" and "1062",
    /// otherwise 1.5.
    /// </summary>
    protected virtual void ShootTrueBullet(SZombieMuscle target)
    {
        if (this.Id == "1081")
        {
            if (this.fireBulletPs == null)
            {
                this.fireBulletPs = base.transform.Find("Armature/weapon/Components/effects_1081_02/effect/FlamethrowerCartoonyFire").GetComponent<ParticleSystem>();
                this.fireBulletListen = base.transform.Find("Armature/weapon/Components/Collder").GetComponent<FireBulletColliderListen>();
                this.fireBulletListen.FromWeapon = this;
            }
            if (!this.shootingFireBullet)
            {
                ParticleSystem.MainModule main = this.fireBulletPs.main;
                main.loop=true;
                this.fireBulletPs.Play();
                this.shootingFireBullet = true;
                this.fireBulletListen.Clear();
                this.fireBulletListen.transform.gameObject.SetActive(true);
            }
        }
        else
        {
            if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id) && this.Id != "1062")
            {
                this.handAnim.Play("Hold");
            }
            else
            {
                Bullet bullet = (Instantiate(Resources.Load(this.data["BulletName"])) as GameObject).AddComponent<Bullet>();
                float speed = 1.5f;
                if (this.Id == "1106" || this.Id == "1107")
                {
                    speed = 0.5f;
                }
                else if (this.Id == "1071" || this.Id == "1062")
                {
                    speed = 1f;
                }
                bullet.Init(this.bulletRoot, this, speed, false);
                this.handAnim.Play("Fire");
            }
        }
    }

    /// <summary>
    /// Hit-scan path. With a target, damage is applied at once. A muscle whose object name contains
    /// "zombie_fly" is cast to BalloonControl for its own Hurt. Shotguns also attach a ShotgunBox
    /// to the target.
    /// </summary>
    protected virtual void ShootFalseBullet(SZombieMuscle target)
    {
        if (this.Id == "1052")
        {
            this.handAnim.Play("Spin");
        }
        else
        {
            this.handAnim.Play("Fire");
        }
        if (target != null)
        {
            if (target.gameObject.name.IndexOf("zombie_fly") != -1)
            {
                ((BalloonControl)target).Hurt(this);
            }
            else
            {
                target.Hurt(this);
            }
            this.ShowHitActorEffect(target);
            if (Weapon.SHOTGUN_IDS.Contains(this.Id))
            {
                GameObject gameObject = Instantiate(Resources.Load("weapons/WeaponHelper/ShotgunBox")) as GameObject;
                gameObject.GetComponent<ShotgunBulletColliderListen>().FromWeapon = this;
                gameObject.transform.parent = target.transform;
                gameObject.transform.localPosition = Vector3.zero;
            }
        }

        else if (!Weapon.SHOTGUN_IDS.Contains(this.Id))
        {
            GameObject falseBullet = Instantiate(Resources.Load("weapons/WeaponHelper/FalseBullet")) as GameObject;
            Bullet bullet = falseBullet.AddComponent<Bullet>();
            falseBullet.GetComponent<FalseBulletColliderListen>().FromWeapon = this;
            float speed = 1f;
            if (this.shootIntervel <= 0.3f)
            {
                speed = 0.3f;
            }
            bullet.Init(this.bulletRoot, this, speed, true);
        }
        else
        {
            GameObject shotgunBox = Instantiate(Resources.Load("weapons/WeaponHelper/ShotgunBox")) as GameObject;
            // Free-fire shotgun shots swap the box's hit listener for the moving variant before it
            // is launched.
            UnityEngine.Object.Destroy(shotgunBox.GetComponent<ShotgunBulletColliderListen>());
            Bullet bullet = shotgunBox.AddComponent<Bullet>();
            shotgunBox.AddComponent<ShotgunBulletMoveColliderListen>().FromWeapon = this;
            bullet.Init(this.bulletRoot, this, 0.3f, true);
        }
    }

    /// <summary>
    /// Ids other than "1052" always return true. For "1052", the first call plays "Spin Up" and
    /// returns false, calls within 1 s return false, and the first call after 1 s marks the gun
    /// ready but still returns false. Only later calls fire. Releasing the trigger or pausing
    /// resets the state to 0.
    /// </summary>
    protected virtual bool Is1052CanShoot()
    {
        if (this.Id == "1052")
        {
            if (this.on1052BeginTime == 0f)
            {
                this.on1052BeginTime = Time.realtimeSinceStartup;
                this.handAnim.Play("Spin Up");
                return false;
            }
            if (this.on1052BeginTime > 0f)
            {
                if (Time.realtimeSinceStartup - this.on1052BeginTime > 1f)
                {
                    this.on1052BeginTime = -1f;
                }
                return false;
            }
            else if (this.on1052BeginTime == -1f)
            {
                return true;
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Does nothing while "1052" is spinning up. Otherwise it plays the sound, takes the projectile
    /// or hit-scan path, then the gun animation and one pooled bullet effect.
    /// </summary>
    public virtual void Shoot(SZombieMuscle target)
    {
        if (!this.Is1052CanShoot())
        {
            return;
        }
        // "1081" and snipers don't notify AimControl of the shot.
        if (this.Id != "1081" && !Weapon.SNIPE_IDS.Contains(this.Id))
        {
            AimControl.Instance.OnWeaponShoot();
        }

        this.PlayShootAudio();
        if (Weapon.TRUE_BULLET_IDS.Contains(this.Id))
        {
            this.ShootTrueBullet(target);
        }
        else
        {
            this.ShootFalseBullet(target);
        }
        if (this.weaponAnim != null)
        {
            this.weaponAnim.Play();
        }
        this.bulletEffectRoot.Play();
    }

    public virtual void TryBeginCanShooting()
    {
        if (!this.isCanShooting)
        {
            this.isCanShooting = true;
        }
    }
    /// <summary>
    /// Resets the "1052" spin-up. Turning off the flame loop lets the particles already emitted
    /// finish instead of cutting them off.
    /// </summary>
    public virtual void TryCloseCanShooting()
    {
        if (this.isCanShooting)
        {
            this.isCanShooting = false;
            this.on1052BeginTime = 0f;
            if (this.shootingFireBullet)
            {
                ParticleSystem.MainModule main = this.fireBulletPs.main;
                main.loop = false;
                this.shootingFireBullet = false;
                this.fireBulletListen.transform.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Accepts a shot only when more than shootIntervel has passed since the last one and at least
    /// 1 s since equip, then stamps the time. With a 0.3 s interval and a last shot at 10.0, a call
    /// at 10.25 is refused and one at 10.35 accepted. The shooting paths in Update all call this,
    /// so the first one to pass uses up the slot for that frame.
    /// </summary>
    protected virtual bool CheckShootInterval()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        if (realtimeSinceStartup - this.lastShootTime <= this.shootIntervel)
        {
            return false;
        }
        if (realtimeSinceStartup - this.changeWeaponTime < 1f)
        {
            return false;
        }
        this.lastShootTime = realtimeSinceStartup;
        return true;
    }
    /// <summary>
    /// Fires at the muscle ColliderTest reports, when the gun is loaded and not one-shot.
    /// </summary>
    protected virtual void UpdateOnHasTarget()
    {
        if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
        {
            return;
        }
        if (this.ammo <= 0)
        {
            return;
        }
        SZombieMuscle targetMuscle = ColliderTest.Instance.GetTargetMuscle();
        if (targetMuscle == null)
        {
            return;
        }
        if (!this.CheckShootInterval())
        {
            return;
        }
        this.BaseShoot(targetMuscle);
    }
    /// <summary>
    /// Aiming at a dropped item collects it only when no target is under aim, or the gun is empty.
    /// Collecting uses up a shot slot.
    /// </summary>
    protected virtual void UpdateOnHasItem()
    {
        if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
        {
            return;
        }
        if (ColliderTest.Instance.GetTargetMuscle() != null && this.ammo > 0)
        {
            return;
        }
        DropItemControl targetItem = ColliderTest.Instance.GetTargetItem();
        if (targetItem == null)
        {
            return;
        }
        if (!this.CheckShootInterval())
        {
            return;
        }
        // 10001 starts infinite ammo, 10002 fast reload, 1095 shows the fence, 20000 adds one
        // life, and any other id is added as a special weapon. Every pickup plays the pickup
        // sound.
        targetItem.GetItem(delegate (int id)
        {
            if (id == 10001)
            {
                this.isInfiniteAmmo = true;
                this.UpdateAmmoUi();
                HUD.instance.OpenInfinityAmmo();
            }
            else if (id == 10002)
            {
                this.isFastReload = true;
                HUD.instance.OpenRapidReload();
            }
            else if (id == 1095)
            {
                HUD.instance.OpenFence();
                GameObject.Find("Prop_Fence_01").GetComponent<FenceItemControl>().Show();
            }
            else if (id == 20000)
            {
                HUD.instance.RefreshLife(1, "+");
            }
            else
            {
                WeaponManager.Instance.AddSpecialWeapon(Convert.ToString(id));
            }
            SAudio.Instance().PlayEffect("OGG/getItem.ogg", 1f, -1);

        });
    }
    /// <summary>
    /// Damages the thrown object, then fires with no target, which spawns a visual bullet on the
    /// hit-scan path.
    /// </summary>
    protected virtual void UpdateOnHasThrowItem()
    {
        if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id))
        {
            return;
        }
        if (this.ammo <= 0)
        {
            return;
        }
        ZombieThrowItemControl targetThrowItem = ColliderTest.Instance.GetThrowTargetItem();
        if (targetThrowItem == null)
        {
            return;
        }
        if (!this.CheckShootInterval())
        {
            return;
        }
        targetThrowItem.Hurt();
        this.BaseShoot(null);
    }
    /// <summary>
    /// Runs when the HUD auto-fire switch is on, or always for "1081" and "1052". It fires with no
    /// target while the trigger is held.
    /// </summary>
    protected virtual void UpdateOnAutoShoot()
    {
        if (!HUD.instance.AutoFireState && this.Id != "1081" && this.Id != "1052")
        {
            return;
        }
        if (!this.isCanShooting)
        {
            return;
        }
        if (Weapon.ONCE_WEAPON_IDS.Contains(this.Id) || this.ammo <= 0)
        {
            return;
        }
        if (!this.CheckShootInterval())
        {
            return;
        }
        this.BaseShoot(null);
    }
    /// <summary>
    /// Pausing cancels the "1052" spin-up. The effect pool and reload tracking keep running without
    /// the trigger held, but the four shooting paths run only while isCanShooting is set.
    /// </summary>
    public void Update()
    {
        if (ColliderTest.Instance == null || HUD.instance == null)
        {
            return;
        }
        if (HUD.instance.IsPause)
        {
            if (this.on1052BeginTime != 0f)
            {
                this.on1052BeginTime = 0f;
            }
            return;
        }
        if (Time.realtimeSinceStartup - this.changeWeaponTime < 1f)
        {
            return;
        }
        this.bulletEffectRoot.Update();
        this.TrySetReload();
        if (!this.isCanShooting)
        {
            return;
        }
        this.UpdateOnHasTarget();
        this.UpdateOnHasItem();
        this.UpdateOnHasThrowItem();
        this.UpdateOnAutoShoot();
    }
    /// <summary>
    /// Pool of bullet effect nodes, each shown for about 0.5 s per shot. Play reuses a hidden node,
    /// or restarts the one shown longest ago when all are visible.
    /// </summary>
    protected class BulletEffectRoot
    {
        /// <summary>
        /// Node to the realtime it was last shown; 0 for nodes that have never been shown.
        /// </summary>
        private Dictionary<Transform, float> bullets = new Dictionary<Transform, float>();
        public void Push(Transform node)
        {
            node.gameObject.SetActive(false);
            bullets.Add(node, 0f);
        }
        public void Update()
        {
            float now = Time.realtimeSinceStartup;
            Transform node;
            float lastPlayTime;
            foreach (KeyValuePair<Transform, float> kv in bullets)
            {
                node = kv.Key;
                lastPlayTime = kv.Value;
                // Hides a node 0.5 s after it was shown.
                if (node.gameObject.activeSelf && now - lastPlayTime >= 0.5f)
                {
                    node.gameObject.SetActive(false);
                }
            }
        }
        public void Play()
        {
            if (bullets.Count <= 0)
            {
                return;
            }
            Transform node = null;
            float now = Time.realtimeSinceStartup;
            foreach (KeyValuePair<Transform, float> kv in bullets)
            {
                node = kv.Key;
                // Takes the first hidden node in enumeration order and returns right after the
                // write, so the loop never continues past the change.
                if (!node.gameObject.activeSelf)
                {
                    node.gameObject.SetActive(true);
                    bullets[node] = now;
                    return;
                }
            }
            // All nodes are visible, so the oldest timestamp is restarted. Nodes shown at 1.0, 1.2
            // and 1.4, with Play at 1.45, restart the 1.0 node.
            KeyValuePair<Transform, float> firstNode = new KeyValuePair<Transform, float>(null, 0);
            foreach (KeyValuePair<Transform, float> kv in bullets)
            {
                if (firstNode.Key == null || firstNode.Value > kv.Value)
                {
                    firstNode = kv;
                }
            }
            firstNode.Key.gameObject.SetActive(true);
            bullets[firstNode.Key] = now;
        }
    }
}
