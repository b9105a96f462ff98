/*
 * Manages the floating hp bar for one zombie. The bar is made from a resource prefab as a child of
 * the zombie, raised according to the zombie type, and hidden until the first hit. The owner calls
 * Update every frame to turn the bar to the camera's rotation, and UpdateHpPanel on each hit to
 * show and resize the bar, fade it out over one second and spawn a damage number.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets
{
    public class SZombieUi
    {
        SZombie root;
        Transform hpPanel;
        Transform hpPanelValue;
        Transform hpPanelBg;
        Tween hpFadeTween;
        Tween bgFadeTween;
        public SZombieUi(SZombie value)
        {
            root = value;
            hpPanel = ((GameObject)GameObject.Instantiate(Resources.Load("test/hpPanel"))).transform;
            hpPanel.transform.SetParent(value.transform);
            // Any other type string keeps the position the bar had after SetParent.
            if (value.GetZombieType() == "normal")
            {
                hpPanel.transform.localPosition = Vector3.zero;
            }
            else if (value.GetZombieType() == "fly")
            {
                hpPanel.transform.localPosition = new Vector3(0, 1, 0);
            }
            else if (value.GetZombieType() == "big")
            {
                hpPanel.transform.localPosition = new Vector3(0, 3.2f, 0);
            }
            hpPanelValue = hpPanel.Find("img_hp");
            hpPanelBg = hpPanel.Find("img_bg");
            HideHpPanel();
        }

        public void Update()
        {
            UpdateHpPanelPos();
        }

        void UpdateHpPanelPos()
        {
            Vector3 cameraAngles = Camera.main.transform.eulerAngles;
            // Turns the bar as the camera is turned, so it faces the camera.
            this.hpPanel.transform.eulerAngles = cameraAngles;
        }

        public void UpdateHpPanel(int atk, float rate, bool isDeadly, bool isBig)
        {
            // Stopping the running fades first makes every new hit restart the fade from full
            // alpha. rate is the hp fraction; the bar's x position is 1.13×(1−rate), so rate 1
            // gives 0, 0.5 gives 0.565 and 0 gives 1.13. An atk of 9999 shows no number.
            ShowHpPanel();
            StopFadeOut();
            hpPanelValue.localScale = new Vector3(rate, 1, 1);
            float posX = 1.13f - 1.13f * rate;
            hpPanelValue.localPosition = new Vector3(posX, 3.5f, 0);
            FadeOutHpPanel();
            if (atk != 9999) { ShowHurtNum(atk, isDeadly, isBig); }
        }

        void ShowHpPanel()
        {
            hpPanelValue.gameObject.SetActive(true);
            hpPanelBg.gameObject.SetActive(true);
        }

        void HideHpPanel()
        {
            hpPanelValue.gameObject.SetActive(false);
            hpPanelBg.gameObject.SetActive(false);
        }

        void StopFadeOut()
        {
            if (hpFadeTween != null)
            {
                // Kill(false) stops a tween without jumping it to its end; alpha is then set back
                // to 1 by hand.
                hpFadeTween.Kill(false);
            }

            if (bgFadeTween != null)
            {
                bgFadeTween.Kill(false);
            }
            hpPanelValue.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            hpPanelBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        void FadeOutHpPanel()
        {
            hpFadeTween = hpPanelValue.GetComponent<SpriteRenderer>().DOFade(0.0f, 1.0f);
            bgFadeTween = hpPanelBg.GetComponent<SpriteRenderer>().DOFade(0.0f, 1.0f);
        }

        void ShowHurtNum(float atk, bool isDeadly, bool isBigZombie)
        {
            ((GameObject)GameObject.Instantiate(Resources.Load("prefabs/HurtItem"))).GetComponent<HurtImage>().Show(root.transform, atk, isDeadly, isBigZombie);
        }
    }
}
