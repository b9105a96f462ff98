/*
 * Shows smoothed frame time and frame rate on this object's Text; each frame moves the average 10%
 * toward the unscaled delta.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    float deltaTime;
    void Update()
    {   
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GetComponent<Text>().text = text;
    }
}
