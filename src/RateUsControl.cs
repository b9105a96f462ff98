using System;
using UnityEngine;

/// <summary>
/// On GameCamera/Canvas/CommentPanel: shows the rate-us prompt and counts the showing.
/// </summary>
public class RateUsControl : MonoBehaviour
{
    public GameObject Panel;

    public void Show()
    {
        Panel.SetActive(true);
        GameDataManager.Instance.TodayShowRateCount++;
        GameDataManager.Instance.LastShowRateTime = DateTime.Now;
        GameDataManager.Instance.SaveData();
    }
}
