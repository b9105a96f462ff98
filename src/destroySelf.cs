using System.Collections;
using UnityEngine;

/// <summary>
/// Destroys its GameObject 2 seconds plus extraWaitTime after Start.
/// </summary>
public class destroySelf : MonoBehaviour
{
    private float extraWaitTime;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DestroyAfter());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetExtraWaitTime(float time)
    {
        extraWaitTime = time;
    }

    private IEnumerator DestroyAfter()
    {
        yield return new WaitForSeconds(2.0f);
        // extraWaitTime is read only here, so SetExtraWaitTime counts only within 2 seconds of
        // Start.
        yield return new WaitForSeconds(extraWaitTime);
        Destroy(this.gameObject);
    }

}
