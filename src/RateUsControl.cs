using System;
using UnityEngine;

/// <summary>
/// On GameCamera/Canvas/CommentPanel: shows the rate-us prompt and counts the showing; its two
/// answers hide it, and rate marks it answered for good (the store page is outside this program).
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

    public void ButtonRateClick()
    {
        GameDataManager.Instance.IsAssessOver = true;
        GameDataManager.Instance.SaveData();
        Panel.SetActive(false);
    }

    public void ButtonLaterClick()
    {
        Panel.SetActive(false);
    }
}
