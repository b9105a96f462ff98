using UnityEngine;
using Assets;

public class InvincibleControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Only colliders tagged Enemy count. Each must carry SZombieMuscle with a Parent, which is
    /// invincible while inside.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            zm.Parent.Invincible(true);
        }
    }

    /// <summary>
    /// Exit is handled per collider, so the first muscle to leave switches the flag off.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            ActorType type = zm.GetCurType();

            zm.Parent.Invincible(false);
        }
    }
}
