using UnityEngine;
using Assets;

public class SpeedUpControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only colliders tagged Enemy count. Each must carry SZombieMuscle with a Parent, which is
    /// sped up while inside.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            zm.Parent.SpeedUp(true);
        }
    }

    /// <summary>
    /// Exit is handled per collider, so the first muscle to leave ends the speed-up.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            zm.Parent.SpeedUp(false);
        }
    }
}
