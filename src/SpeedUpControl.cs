using UnityEngine;
using System.Collections.Generic;
using Assets;

public class SpeedUpControl : MonoBehaviour {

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
    /// sped up while inside.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            int count;
            inside.TryGetValue(zm.Parent, out count);
            inside[zm.Parent] = count + 1;
            zm.Parent.SpeedUp(true);
        }
    }

    /// <summary>
    /// Exit is counted per collider, so the speed-up ends when the zombie's last muscle inside leaves.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Enemy")
        {
            SZombieMuscle zm = collider.transform.GetComponent<SZombieMuscle>();
            int count;
            inside.TryGetValue(zm.Parent, out count);
            inside[zm.Parent] = count - 1;
            if (count <= 1)
            {
                zm.Parent.SpeedUp(false);
            }
        }
    }
}
