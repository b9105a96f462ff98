/*
 * Static helpers: Android vibration through a Java class, a Behaviour liveness check, and a
 * hierarchy path builder.
 */
using System;
using System.Text;
using UnityEngine;

static class STools
{
    private static bool hasPrintVibratorError = false;
    /// <summary>
    /// Does nothing when ShockOpen is off. Calls static OnVibrator on the Java class named by the
    /// app identifier plus ".STools"; the first failure is logged, and later failures are swallowed
    /// silently.
    /// </summary>
    public static void OnVibrator()
    {
        try
        {
            if (!GameDataManager.Instance.ShockOpen)
            {
                return;
            }
            using AndroidJavaClass jc = new AndroidJavaClass(Application.identifier + ".STools");
            jc.CallStatic("OnVibrator");
        }
        catch (Exception e)
        {
            if (!hasPrintVibratorError)
            {
                Debug.Log("OnVibrator AP:" + Application.identifier);
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
                hasPrintVibratorError = true;
            }
        }
    }

    public static bool IsValid(Behaviour behaviour)
    {
        return behaviour != null && behaviour.isActiveAndEnabled;
    }

    /// <summary>
    /// Prepends each ancestor's name and "/", so Hand under Root/Arm yields "Root/Arm/Hand"; a null
    /// transform returns null.
    /// </summary>
    public static string GetPath(this Transform transform)
    {
        if (transform == null)
            return null;
        StringBuilder stringBuilder = new StringBuilder(transform.name);
        Transform temp = transform;
        string connectSymbol = "/";
        while (temp.parent != null)
        {
            temp = temp.parent;
            stringBuilder.Insert(0, temp.name + connectSymbol);
        }

        return stringBuilder.ToString();
    }
}
