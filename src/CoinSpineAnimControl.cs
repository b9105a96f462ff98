/*
 * Throws a coin in a spinning arc in local space and destroys it after 3 seconds. Each frame it
 * moves by the offsets, and growing gravity shrinks offsetY until it falls. From then on it
 * reparents to newParent every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinSpineAnimControl : MonoBehaviour
{
    private float gravty = 0;
    private float offsetX = 7;
    private float offsetY = 100;
    private float rotation = 5;
    private Transform newParent;

    // Start is called before the first frame update
    void Start()
    {
        offsetX = Random.Range(-7, 7);
        offsetY = Random.Range(25, 30);
        rotation = Random.Range(0, 10);
        gravty = 0;
        transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        StartCoroutine(DestroyAfter(3));
    }

    public void SetNewParent(Transform newP)
    {
        newParent = newP;
    }

    private IEnumerator DestroyAfter(int time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector3((transform.localPosition.x + offsetX), (transform.localPosition.y + offsetY), 0);
        transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + rotation);
        // At 60 fps, gravity adds 0.05 per frame. An offsetY of 25 turns non-positive after about
        // 31 frames, since 0.05·n(n+1)/2 ≥ 25.
        gravty += Time.deltaTime * 3;
        offsetY -= gravty;

        if (offsetY <= 0)
        {
            transform.SetParent(newParent);
        }
    }
}
