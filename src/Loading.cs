/*
 * Startup scene. It sets quality level 0 and initializes the managers, with GameDataManager first,
 * because the logo choice and later language lookups read its LanguageSelect. It swaps the title
 * logo when Chinese is selected, then loads MainScene in the background and switches to it only
 * after a one-second wait and a one-second fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class Loading : MonoBehaviour
{
    /// <summary>
    /// This is fixed at false, so Chinese uses loadingLogo_cn, and other languages keep the sprite
    /// set in the scene.
    /// </summary>
    private bool isHaiWaiVer = false;
    // Use this for initialization
    void Start()
    {
        QualitySettings.SetQualityLevel(0, true);
        GameDataManager.Instance.Init();
        WeaponManager.Instance.Init();
        SceneInfoManager.Instance.init();
        LanguageManager.Instance.Init();
        if (GameDataManager.Instance.LanguageSelect == LanguageType.CN && isHaiWaiVer)
        {
            GameObject.Find("Canvas/Title").GetComponent<Image>().sprite = Resources.Load("uiassets/loadingLogo_cn_haiwai", typeof(Sprite)) as Sprite;
        }
        else if (GameDataManager.Instance.LanguageSelect == LanguageType.CN && !isHaiWaiVer)
        {
            GameObject.Find("Canvas/Title").GetComponent<Image>().sprite = Resources.Load("uiassets/loadingLogo_cn", typeof(Sprite)) as Sprite;
        }
        StartCoroutine(SplashRun());
    }

    IEnumerator SplashRun()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("MainScene");
        // The loaded scene is held back until the fade ends; meanwhile Unity stops the load
        // progress at 0.9.
        async.allowSceneActivation = false;
        yield return new WaitForSeconds(1);
        // Activation is tied to the end of the background fade, and the title fades over the same
        // second.
        GameObject.Find("Canvas/Bg").GetComponent<Image>().DOFade(0, 1).OnComplete(delegate ()
        {
            async.allowSceneActivation = true;
        });
        GameObject.Find("Canvas/Title").GetComponent<Image>().DOFade(0, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
