/*
 * Drives the settings panel. Start reads sound, vibration, touch sensitivity and language from
 * GameDataManager and mirrors them into the panel's icons, slider, handle label and localized
 * texts. Each handler that changes a setting writes it to GameDataManager before updating the
 * widgets it affects, and the toggle and language handlers also call SaveData. Sensitivity is
 * stored as a factor while the slider works in hundredths, so each transfer between them
 * multiplies or divides by 100.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelSetting : MonoBehaviour
{
    /// <summary>
    /// Canvas root, looked up by name in Start; ButtonClose reaches the other menus through it.
    /// </summary>
    private GameObject MainCanvas;
    void Start()
    {
        MainCanvas = GameObject.Find("Canvas");
        // Each icon path defaults to the 'on' sprite under Resources and is swapped when the
        // setting is off; the toggle handlers repeat the same choice after flipping.
        var soundSpPath = "uiassets/setting/settings_voiced";
        if (!GameDataManager.Instance.SoundOpen)
        {
            soundSpPath = "uiassets/setting/settings_silence";
        }
        var shockSpPath = "uiassets/setting/settings_vibrates";
        if (!GameDataManager.Instance.ShockOpen)
        {
            shockSpPath = "uiassets/setting/settings_vibrates_off";
        }
        Debug.Log("shockSpPath:" + shockSpPath);
        Debug.Log("1 sprite name:" + transform.Find("ImageBG/ImgBtnsBG/BtnShake/ImgShake").GetComponent<Image>().sprite.name);
        transform.Find("ImageBG/ImgBtnsBG/BtnShake/ImgShake").GetComponent<Image>().sprite = Resources.Load(shockSpPath, typeof(Sprite)) as Sprite;
        Debug.Log("sprite name:" + transform.Find("ImageBG/ImgBtnsBG/BtnShake/ImgShake").GetComponent<Image>().sprite.name);
        transform.Find("ImageBG/ImgBtnsBG/BtnVoice/ImgVoice").GetComponent<Image>().sprite = Resources.Load(soundSpPath, typeof(Sprite)) as Sprite;
        // The slider holds sensitivity in hundredths, e.g. a factor of 1.2 sets the slider to 120.
        transform.Find("SliderTouchMoveFactor").GetComponent<Slider>().value = GameDataManager.Instance.Sensitivity * 100;
        transform.Find("SliderTouchMoveFactor/Handle Slide Area/Handle/Text (3)").GetComponent<Text>().text = GameDataManager.Instance.Sensitivity.ToString();
        RefreshLanguageSelect();
    }
    void Update()
    {

    }
    /// <summary>
    /// Marks the selected language and re-reads the title and labels from LanguageManager by string
    /// id; runs from Start and after either language button. If LanguageSelect is neither CN nor
    /// EN, both Select markers are hidden.
    /// </summary>
    void RefreshLanguageSelect()
    {
        transform.Find("ImageBG/ImgBtnsBG/CnLanguage/Select").gameObject.SetActive(GameDataManager.Instance.LanguageSelect == LanguageType.CN);
        transform.Find("ImageBG/ImgBtnsBG/EnLanguage/Select").gameObject.SetActive(GameDataManager.Instance.LanguageSelect == LanguageType.EN);
        transform.Find("ImageBG/TextTitle").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1002");
        transform.Find("ImageBG/ImgBtnsBG/BtnShake/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1003");
        transform.Find("ImageBG/ImgBtnsBG/BtnVoice/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1004");
        transform.Find("SliderTouchMoveFactor/Text").GetComponent<Text>().text = LanguageManager.Instance.GetStringForId("1005");
    }

    public void SliderEvent()
    {
        // Reads the slider back into a factor, e.g. 150 becomes 1.5, and shows it on the handle
        // label.
        GameDataManager.Instance.Sensitivity = transform.Find("SliderTouchMoveFactor").GetComponent<Slider>().value / 100;
        transform.Find("SliderTouchMoveFactor/Handle Slide Area/Handle/Text (3)").GetComponent<Text>().text = GameDataManager.Instance.Sensitivity.ToString();
    }
    /// <summary>
    /// 触屏灵敏度-
    /// </summary>
    public void ButtonSubSensitivity()
    {
        var sensitivity = GameDataManager.Instance.Sensitivity;
        // At or below 0.5 nothing changes, so the lowest value this button produces is 0.5,
        // reached from 0.6.
        if (sensitivity <= 0.5f)
        {
            return;
        }
        // Snaps up to a tenth before subtracting. The hundredths are formatted with G7 to drop
        // float noise; a multiple of ten keeps its tenths, otherwise the tenths are ceilinged.
        // E.g. 1.25 gives 125, not a multiple of ten, so Ceiling(12.5)/10 = 1.3, which becomes 1.2
        // below.
        var rounded = (int)double.Parse((sensitivity * 100).ToString("G7")) % 10 == 0 ? (int)double.Parse((sensitivity * 10).ToString("G7")) / 10d : (int)double.Parse(System.Math.Ceiling(sensitivity * 10).ToString("G7")) / 10d;
        sensitivity = float.Parse(rounded.ToString());
        sensitivity -= 0.1f;
        GameDataManager.Instance.Sensitivity = sensitivity;
        transform.Find("SliderTouchMoveFactor").GetComponent<Slider>().value = GameDataManager.Instance.Sensitivity * 100;
        // G7 limits the label to seven significant digits.
        transform.Find("SliderTouchMoveFactor/Handle Slide Area/Handle/Text (3)").GetComponent<Text>().text = GameDataManager.Instance.Sensitivity.ToString("G7");
    }
    /// <summary>
    /// 触屏灵敏度+
    /// </summary>
    public void ButtonAddSensitivity()
    {
        var sensitivity = GameDataManager.Instance.Sensitivity;
        // At or above 3 nothing changes; from 2.9 the button reaches 3.0, its highest result.
        if (sensitivity >= 3)
        {
            return;
        }
        // Truncates to one decimal after G7 removes float noise: 1.25 gives 12.5, truncated to 12,
        // so 1.2, which becomes 1.3 below.
        var rounded = (int)double.Parse((sensitivity * 10).ToString("G7")) / 10d;
        sensitivity = float.Parse(rounded.ToString());
        sensitivity += 0.1f;
        GameDataManager.Instance.Sensitivity = sensitivity;
        transform.Find("SliderTouchMoveFactor").GetComponent<Slider>().value = GameDataManager.Instance.Sensitivity * 100;
        transform.Find("SliderTouchMoveFactor/Handle Slide Area/Handle/Text (3)").GetComponent<Text>().text = GameDataManager.Instance.Sensitivity.ToString("G7");
    }

    /// <summary>
    /// 按钮声音
    /// </summary>
    public void ButtonSoundClick()
    {
        // Flips sound and immediately stops or restarts the background track to match, then saves
        // before swapping the icon.
        GameDataManager.Instance.SoundOpen = !GameDataManager.Instance.SoundOpen;
        if (!GameDataManager.Instance.SoundOpen)
        {
            SAudio.Instance().StopBgm();
        }
        else {
            SAudio.Instance().PlayBgm("BGM.ogg");
        }
        GameDataManager.Instance.SaveData();
        var soundSpPath = "uiassets/setting/settings_voiced";
        if (!GameDataManager.Instance.SoundOpen)
        {
            soundSpPath = "uiassets/setting/settings_silence";
        }
        transform.Find("ImageBG/ImgBtnsBG/BtnVoice/ImgVoice").GetComponent<Image>().sprite = Resources.Load(soundSpPath, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// 按钮震动
    /// </summary>
    public void ButtonShockClick()
    {
        GameDataManager.Instance.ShockOpen = !GameDataManager.Instance.ShockOpen;
        GameDataManager.Instance.SaveData();
        var shockSpPath = "uiassets/setting/settings_vibrates";
        if (!GameDataManager.Instance.ShockOpen)
        {
            shockSpPath = "uiassets/setting/settings_vibrates_off";
        }
        transform.Find("ImageBG/ImgBtnsBG/BtnShake/ImgShake").GetComponent<Image>().sprite = Resources.Load(shockSpPath, typeof(Sprite)) as Sprite;
    }
    /// <summary>
    /// 切换中文
    /// </summary>
    public void ButtonChSelectClick()
    {
        // The language is stored and saved before RefreshLanguageSelect re-reads the labels.
        GameDataManager.Instance.LanguageSelect = LanguageType.CN;
        GameDataManager.Instance.SaveData();
        RefreshLanguageSelect();
    }
    /// <summary>
    /// 切换英文
    /// </summary>
    public void ButtonEnSelectClick()
    {
        GameDataManager.Instance.LanguageSelect = LanguageType.EN;
        GameDataManager.Instance.SaveData();
        RefreshLanguageSelect();
    }
    /// <summary>
    /// 关闭设置界面
    /// </summary>
    public void ButtonClose()
    {
        // Refreshes the map page view, slot buttons and menu panel under the cached Canvas, and
        // hides the settings panel by its path under that Canvas.
        MainCanvas.transform.Find("MenuPanel/MapSV").GetComponent<MapPageview>().RefreshPanel();
        MainCanvas.transform.Find("SlotButtons").GetComponent<SlotButtons>().RefreshLanguageView();
        MainCanvas.transform.Find("PanelSetting").gameObject.SetActive(false);

        MainCanvas.transform.Find("MenuPanel").GetComponent<MenuPanel>().RefreshLanguageView();
    }
}
