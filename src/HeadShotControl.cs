/*
 * Plays a head-shot burst on a zombie object. RandBomb attaches a blood effect to the neck joint,
 * spawns a separate head-fragment effect above the zombie, turns on two effect children under the
 * neck, and flings a random number of fragments with DOTween jumps. The fragment effect sits
 * outside the zombie's hierarchy, so it is destroyed by a 3-second coroutine or by OnDestroy,
 * whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class HeadShotControl : MonoBehaviour
{
    GameObject headEffect;
    GameObject headBloodEffect;
    string extraPath;
    // Use this for initialization
    void Start()
    {
    }
    public void RandBomb()
    {
        // Ragdoll variants have an extra ragdollRoot between SA_Character and Hips_jnt, and
        // extraPath inserts it into every joint path below.
        if (transform.Find("SA_Character/ragdollRoot") != null)
        {
            extraPath = "/ragdollRoot";
        }
        else
        {
            extraPath = "";
        }
        headBloodEffect = Instantiate(Resources.Load("effects/rawarts/common/effects_HeadShot_02")) as GameObject;
        // Parenting the blood to the neck joint makes it follow the head, and a zero local
        // position puts it on the joint itself.
        headBloodEffect.transform.SetParent(transform.Find("SA_Character" + extraPath + "/Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Neck_jnt"));
        headBloodEffect.transform.localPosition = Vector3.zero;

        headEffect = Instantiate(Resources.Load("effects/rawarts/common/effects_HeadShot_03")) as GameObject;
        // When the zombie sits under a wave object, the fragments go to that wave's parent. This
        // keeps them out of the wave's children, which GameControl.GetZombieCount counts.
        if (this.transform.parent.name.IndexOf("Wave") != -1)
        {
            headEffect.transform.SetParent(this.transform.parent.parent);
        }
        else
        {
            headEffect.transform.SetParent(this.transform.parent);
        }
        
        // The fragments start 2.3 units above the zombie's pivot, in world space.
        headEffect.transform.position = new Vector3(this.transform.transform.position.x, this.transform.transform.position.y + 2.3f, this.transform.transform.position.z);
        transform.Find("SA_Character" + extraPath + "/Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Neck_jnt/effect1/effect").gameObject.SetActive(true);
        transform.Find("SA_Character" + extraPath + "/Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Neck_jnt/effect2/effect").gameObject.SetActive(true);


        // The integer Range excludes its maximum, so index is 2, 3 or 4. Head_01 to Head_0index
        // jump and the rest are hidden; for example, an index of 3 flings Head_01 to Head_03 and
        // hides Head_04.
        int index = UnityEngine.Random.Range(2, 5);
        for (int i = 1; i < 5; i++)
        {
            if (i > index)
            {
                headEffect.transform.Find("effect/Head_0" + i).gameObject.SetActive(false);
            }
            else
            {
                // These integer ranges give x and z from -5 to 5 and a jump height from 1 to 4.
                float x = UnityEngine.Random.Range(-5, 6);
                float z = UnityEngine.Random.Range(-5, 6);
                float height = UnityEngine.Random.Range(1, 5);
                Vector3 targetPos = new Vector3(x, -2.25f, z);
                // Each fragment makes one linear jump of 1.5 s to a local height of -2.25 relative
                // to the effect, landing at the random x and z.
                headEffect.transform.Find("effect/Head_0" + i).DOLocalJump(targetPos, height, 1, 1.5f).SetEase(Ease.Linear);
                // With the collider off, the fragment flies without colliding.
                headEffect.transform.Find("effect/Head_0" + i).GetComponent<BoxCollider>().enabled = false;
            }
        }
        StartCoroutine(DestroyEffect());
    }
    IEnumerator DestroyEffect()
    {
        yield return new WaitForSeconds(3f);
        Destroy(headEffect);
    }
    void Create()
    {
        
    }

    /// <summary>
    /// This also removes the fragments when the zombie is destroyed before the 3-second coroutine
    /// ends.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(headEffect);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
