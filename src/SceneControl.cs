/*
 * Keeps one scene-switching object alive across scene loads, caps the frame rate and preloads
 * zombie avatar assets. Awake runs before Start on the same object, so the frame-rate cap and the
 * preload happen first, and DontDestroyOnLoad is applied after. LoadGameScene then swaps scenes
 * while this object stays alive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets;

public class SceneControl : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Without this, a Single-mode load from LoadGameScene would destroy this object together
        // with the scene it was created in.
        DontDestroyOnLoad(this.gameObject);
	}

    void Awake()
    {
        // Unity ignores this target while vSync is active in the quality settings, so the cap only
        // applies with vSync off.
        Application.targetFrameRate = 60;

        LoadAllZombies();
    }

    public void LoadGameScene(string sceneName)
    {
        // Single mode unloads every currently loaded scene before showing sceneName, which must be
        // in the build's scene list or the load fails.
        SceneManager.LoadScene(sceneName,LoadSceneMode.Single);
    }

    // 加载丧尸模型
    public void LoadAllZombies()
    {
        // Each return value is discarded, so the only effect is the load itself; paths are
        // relative to a Resources folder and have no extension, and each "_s" name is loaded as
        // its own asset.
        Resources.Load("avatars/SA_Zombie_AirportSecurity");
        Resources.Load("avatars/SA_Zombie_AirportSecurity_s");
        Resources.Load("avatars/SA_Zombie_AirportWorker");
        Resources.Load("avatars/SA_Zombie_AirportWorker_s");
        Resources.Load("avatars/SA_Zombie_Bellhop");
        Resources.Load("avatars/SA_Zombie_Bellhop_s");
        Resources.Load("avatars/SA_Zombie_Businessman");
        Resources.Load("avatars/SA_Zombie_Cheerleader");
        Resources.Load("avatars/SA_Zombie_Cheerleader_s");
        Resources.Load("avatars/SA_Zombie_Clown");
        Resources.Load("avatars/SA_Zombie_Clown_s");
        Resources.Load("avatars/SA_Zombie_Farmer");
        Resources.Load("avatars/SA_Zombie_Farmer_s");
        Resources.Load("avatars/SA_Zombie_FarmersDaughter");
        Resources.Load("avatars/SA_Zombie_FarmersDaughter_s");
        Resources.Load("avatars/SA_Zombie_Firefighter");
        Resources.Load("avatars/SA_Zombie_Firefighter_s");
        Resources.Load("avatars/SA_Zombie_FootballPlayer");
        Resources.Load("avatars/SA_Zombie_Grandma");
        Resources.Load("avatars/SA_Zombie_Hobo");
        Resources.Load("avatars/SA_Zombie_Hobo_s");
        Resources.Load("avatars/SA_Zombie_Industrial");
        Resources.Load("avatars/SA_Zombie_Industrial_s");
        Resources.Load("avatars/SA_Zombie_Mechanic");
        Resources.Load("avatars/SA_Zombie_Mechanic_s");
        Resources.Load("avatars/SA_Zombie_Mountie");
        Resources.Load("avatars/SA_Zombie_Mountie_s");
        Resources.Load("avatars/SA_Zombie_Pilot");
        Resources.Load("avatars/SA_Zombie_Pimp");
        Resources.Load("avatars/SA_Zombie_Prisoner");
        Resources.Load("avatars/SA_Zombie_Prisoner_s");
        Resources.Load("avatars/SA_Zombie_Prostitute");
        Resources.Load("avatars/SA_Zombie_Prostitute_s");
        Resources.Load("avatars/SA_Zombie_RoadWorker");
        Resources.Load("avatars/SA_Zombie_RoadWorker_s");
        Resources.Load("avatars/SA_Zombie_Robber");
        Resources.Load("avatars/SA_Zombie_Robber_s");
        Resources.Load("avatars/SA_Zombie_Runner");
        Resources.Load("avatars/SA_Zombie_Runner_s");
        Resources.Load("avatars/SA_Zombie_Santa");
        Resources.Load("avatars/SA_Zombie_Shopkeeper");
        Resources.Load("avatars/SA_Zombie_Shopkeeper_s");
        Resources.Load("avatars/SA_Zombie_Soldier");
        Resources.Load("avatars/SA_Zombie_Streetman");
        Resources.Load("avatars/SA_Zombie_Tourist");
        Resources.Load("avatars/SA_Zombie_Tourist_s");
        Resources.Load("avatars/SA_Zombie_Trucker");
        Resources.Load("avatars/SA_Zombie_Trucker_s");
    }

	// Update is called once per frame
	void Update () {
	
	}
}
