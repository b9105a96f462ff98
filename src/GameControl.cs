/*
 * Sets up a level scene. On Start it moves the scene camera under this object and runs a coroutine
 * that builds the level's props, zombie anchor info and zombie panel, and resets player HP. Two
 * seconds later it starts a wave through the WaveControl on that panel. The level number is read
 * from the active scene name, and AddZombieAppearInfo uses it, so InitLevel must run before it
 * inside InitGame. While B is held, Update steps through a fixed list of weapon ids, and Hurt
 * lowers the shared player HP.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControl : MonoBehaviour
{
    enum CurWeaponType
    {
        MainWeapon = 0,
        SecWeapon = 1,
        SpecialWeapon = 2
    }
    private int level = 0;
    private CurWeaponType curWeaponType;
    /// <summary>
    /// Update steps through these ids in order and wraps around with a modulo, so the list must not
    /// be empty.
    /// </summary>
    List<string> allWeaponIds = new List<string>() { "1052","1011","1101","11011","11012" };
    /// <summary>
    /// This counter only grows and is wrapped by the modulo in Update; for example, a value of 5
    /// picks index 0 again.
    /// </summary>
    private int nextWeaponId = 0;
    private float nextWeaponTime = 0;
    public int Level {
        get
        {
            return this.level;
        }
        set
        {
            this.level = value;
        }
    }
    // Use this for initialization
    void Start () {
        // The camera is reparented here so that InitGame can reach it by child name through
        // transform.Find and zero its local pose.
        GameObject.Find("GameCamera").transform.parent = transform;
        StartCoroutine(InitWhenLoadSceneEnd());
	}
    private void Update()
    {
        // While B is held, the weapon switches at most once per 0.5 s of real time, so a paused
        // timeScale does not block it.
        if (Input.GetKey(KeyCode.B)&& Time.realtimeSinceStartup-nextWeaponTime>0.5f)
        {
            nextWeaponTime = Time.realtimeSinceStartup;
            Weapon.ChangeWeapon(allWeaponIds[nextWeaponId++ % allWeaponIds.Count],false);
        }
    }
    IEnumerator InitWhenLoadSceneEnd()
    {
        InitGame();
        // This delay is in scaled time, so it waits longer while the game is slowed.
        yield return new WaitForSeconds(2f);
        // The object named "zombiePanel" exists only because AddZombieList in InitGame created and
        // renamed it.
        ShowZombies();
    }
    public void InitGame()
    {
        curWeaponType = CurWeaponType.SecWeapon;
        InitLevel();
        CreateWeapon();
        AddZombieAppearInfo();
        AddOverLine();
        AddZombieList();
        PlayerData.Instance.ResetHp();
        transform.Find("GameCamera").transform.localPosition = Vector3.zero;
        transform.Find("GameCamera").transform.localEulerAngles = Vector3.zero;
    }
    void ShowZombies()
    {
        StartCoroutine(GameObject.Find("zombiePanel").GetComponent<WaveControl>().StartNextWave());
    }
    void InitLevel()
    {
        // The scene name must contain "_" followed by an integer; for example "Level_3" gives
        // level 3, and other formats make the indexing or int.Parse throw.
        string[] sceneName = SceneManager.GetActiveScene().name.Split('_');
        level = int.Parse(sceneName[1]);
    }

    void ShowLoading()
    {

    }
    void AddZombieList()
    {
        GameObject zombiePanel = Instantiate(Resources.Load("effects/rawarts/common/zombiePanel")) as GameObject;
        zombiePanel.name = "zombiePanel";
    }
    void AddZombieAppearInfo()
    {
        // The level is padded to two digits, so level 7 gives "07" and level 12 gives "12", and
        // the prefab loaded is then "Infos_07".
        string levelString = "";
        if(level < 10)
        {
            levelString += "0";
        }
        levelString += level;
        // The new instance is renamed "zombieInfos", so this check only matches an object that
        // still has the original Infos_XX name.
        if(GameObject.Find("Infos_" + levelString) == null)
        {
            var info = Instantiate(Resources.Load("sceneprefabs/anchorinfos/" + "Infos_" + levelString)) as GameObject;
            info.name = "zombieInfos";
            info.transform.Find("AnchorPoints").gameObject.SetActive(false);
        }
    }
    void AddOverLine()
    {
        // A tape object already in the scene is reused instead of loading a second one.
        if(GameObject.Find("PoliceTape") == null)
        {
            var prop = Instantiate(Resources.Load("effects/rawarts/common/SA_Prop_PoliceTape_04")) as GameObject;
            prop.name = "PoliceTape";
        }
    }
    void CreateWeapon()
    {
    }

    public void Hurt()
    {
        // Reaching zero or below only writes a log line here.
        PlayerData.Instance.Hp--;
        Debug.Log("玩家剩余血量：" + PlayerData.Instance.Hp);
        if(PlayerData.Instance.Hp <= 0)
        {
            Debug.Log("game over");
        }
    }
    public int GetZombieCount(int waveCount)
    {
        // This counts the children of the "WaveN" object under zombiePanel. A missing wave makes
        // Find return null, and reading its transform then throws.
        return GameObject.Find("zombiePanel/Wave" + waveCount).transform.childCount;
    }
}
