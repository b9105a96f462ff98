using UnityEngine;
using System.Collections.Generic;
using Assets;

public class InvincibleControl : MonoBehaviour {

    // How many muscles of each zombie are inside.
    Dictionary<SZombie, int> inside = new Dictionary<SZombie, int>();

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
            int count;
            inside.TryGetValue(zm.Parent, out count);
            inside[zm.Parent] = count + 1;
            zm.Parent.Invincible(true);
        }
    }

    /// <summary>
    /// Exit is counted per collider, so the flag goes off when the zombie's last muscle inside leaves.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            ActorType type = zm.GetCurType();

            int count;
            inside.TryGetValue(zm.Parent, out count);
            inside[zm.Parent] = count - 1;
            if (count <= 1)
            {
                zm.Parent.Invincible(false);
            }
        }
    }
}
