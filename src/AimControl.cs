/*
 * Turns single-pointer drags into reticle and view rotation for the current weapon, and switches
 * between a default and a scoped aim layout. Init must run before Update does any work: it caches
 * the hand, camera, aim line and reticle nodes, builds the reticle and kill sprites from
 * Resources, and publishes itself in the static Instance. Each frame Update tints the reticle,
 * then, if the HUD allows view movement, UpdateMove reads the left button. Press and hold enable
 * shooting and feed drag deltas to Around, which scales and clamps them and rotates either the
 * camera alone or the hand plus half as much on the camera. Release restores the default layout.
 */
using UnityEngine;

/// <summary>
/// 瞄准控制
/// </summary>
public class AimControl : MonoBehaviour
{
    private string sceneName;

    private GameObject myHand;
    private Weapon weapon;
    private Camera mainCamera;
    /// <summary>
    /// Base drag multiplier; Around multiplies it by the player's sensitivity setting, and both aim
    /// states set it back to 0.05.
    /// </summary>
    private float sensitivity = 0.05f;        //惯性

    /// <summary>
    /// Previous pointer sample for drag deltas; INVALID_POINT means there is no usable sample, so
    /// the next in-screen sample only primes it and produces no rotation.
    /// </summary>
    private Vector3 preTouchPos = INVALID_POINT;

    /***************************** 瞄准坐标点 ******************************/
    private Transform checkLine;
    /// <summary>
    /// Captured in Init and restored when SwitchAimState returns to DEFAULT.
    /// </summary>
    private Vector3 checkLineDefaultPos;
    private Vector3 checkLineDefaultRota;

    /// <summary>
    /// Camera pitch at rest: ResetPosition applies it, and the default reticle scaling measures
    /// pitch relative to it.
    /// </summary>
    private float MAIN_CAMERA_ROTATE_X = 15f;
    private Vector3 originOff;
    private Animator aimAnim;
    private Animation aimKillAnim;
    public Transform aimPoint;
    private RectTransform aimPointRect;
    private SpriteRenderer aimPointImage;
    private Sprite defaultAimTexture;
    private Sprite snipeAimTexture;
    /// <summary>
    /// These three are filled by ResetPosition, not Init; DEFAULT state and the reticle scaling
    /// read them back.
    /// </summary>
    private Vector2 aimPointDefaultScale;
    private Vector3 aimPointDefaultPos;
    private Vector3 aimPointDefaultRota;
    /// <summary>
    /// OnWeaponShoot moves this forward one step per shot up to STEP4; this class never moves it
    /// back.
    /// </summary>
    public AimScaleState aimScaleState = AimScaleState.NONE;

    /********** 全局 *********/
    public static AimControl Instance = null;
    /// <summary>
    /// Sentinel far outside any screen; Unity's Vector3 == is an approximate comparison, which
    /// still tells this value apart from real pointer positions.
    /// </summary>
    private static readonly Vector3 INVALID_POINT = new Vector3(9999, 9999, 9999);

    /// <summary>
    /// Static, so only the first instance to reach Start turns multi-touch off; with it off, Unity
    /// reports touches as a single pointer for the mouse calls in UpdateMove.
    /// </summary>
    private static bool isSetMultyTouchEnabled = false;

    private void Start()
    {
        if (!isSetMultyTouchEnabled)
        {
            Input.multiTouchEnabled = false;
            isSetMultyTouchEnabled = true;
        }
    }

    /// <summary>
    /// 初始化瞄准器
    /// </summary>
    public void Init(Transform line, Transform aimPoint, Weapon weapon)
    {
        // Whichever instance calls Init last becomes the static Instance.
        Instance = this;

        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        this.weapon = weapon;//==武器组件必须放在最外层
        myHand = gameObject;//==将Aim脚本放在myHand，现在该【控制类】用的【2D传感器】，父节点【mHand】面旋转
        mainCamera = Camera.main;
        originOff = new Vector3(-Screen.width / 2, -Screen.height / 2);
        this.aimPoint = aimPoint;
        checkLine = line;
        checkLineDefaultPos = line.localPosition;
        checkLineDefaultRota = line.localEulerAngles;
        aimPointRect = aimPoint.GetComponent<RectTransform>();
        // The reticle needs a child "Aim" with SpriteRenderer, Animator and AimHelper, and
        // "Aim/KillEffect/Image"; Transform.Find returns null for a missing path, so the component
        // calls here would throw.
        aimPointImage = aimPoint.Find("Aim").GetComponent<SpriteRenderer>();
        aimAnim = aimPoint.Find("Aim").GetComponent<Animator>();
        aimKillAnim = aimPoint.transform.Find("Aim/KillEffect").GetComponent<Animation>();
        aimPoint.Find("Aim").GetComponent<AimHelper>().control = this;

        //瞄准镜样式
        string aimImageStr = Weapon.TryFindValueWithDic(Weapon.AIM_STYLE, weapon.Id, "weapons/Aims/shouqiang").Trim();//默认手枪样式
        // The sprite pivot (0.5, 0.5) centres the reticle image on the aimPoint node.
        Texture2D aimImage = (Texture2D)Resources.Load(aimImageStr);
        Sprite aim = this.defaultAimTexture = Sprite.Create(aimImage, new Rect(0, 0, aimImage.width, aimImage.height), new Vector2(0.5f, 0.5f));
        aimPointImage.sprite = aim;

        // The kill image is looked up by the reticle path rather than the weapon id, so weapons
        // sharing a reticle style share a kill image.
        Texture2D aimKillImage = (Texture2D)Resources.Load(Weapon.TryFindValueWithDic(Weapon.AIM_KILL_STYLE, aimImageStr, "weapons/Aims/jianmie"));
        Sprite aimKill = Sprite.Create(aimKillImage, new Rect(0, 0, aimKillImage.width, aimKillImage.height), new Vector2(0.5f, 0.5f));
        Transform aimKillEffectNode = aimPoint.Find("Aim/KillEffect/Image");
        aimKillEffectNode.gameObject.SetActive(false);
        aimKillEffectNode.GetComponent<SpriteRenderer>().sprite = aimKill;

        // The scope sprite is only built for ids in SNIPE_IDS; for any other weapon
        // snipeAimTexture stays null.
        if (Weapon.SNIPE_IDS.Contains(weapon.Id))
        {
            Texture2D aimImage2 = (Texture2D)Resources.Load("weapons/Aims/juji2");
            this.snipeAimTexture = Sprite.Create(aimImage2, new Rect(0, 0, aimImage2.width, aimImage2.height), new Vector2(0.5f, 0.5f));
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Does nothing until the collider tester, the current weapon and the HUD singletons all
        // exist.
        if (ColliderTest.Instance == null || Weapon.CurUseWeapon == null || HUD.instance == null)
            return;

        // The tint is red while ColliderTest reports a target under the aim, otherwise black in
        // scene "Scenes_06" and white elsewhere. It runs before the permission check, so it still
        // changes while view movement is locked.
        if (ColliderTest.Instance.IsTakeAim)
        {
            aimPointImage.color = new Color(255, 0, 0);
        }
        else
        {
            if (sceneName == "Scenes_06")
            {
                aimPointImage.color = new Color(0, 0, 0);
            }
            else
            {
                aimPointImage.color = new Color(255, 255, 255);
            }
        }

        if (!HUD.instance.PerspectiveIsCanMove)//若没获得视角移动权限直接返回
            return;

        UpdateMove();
    }

    /// <summary>
    /// Starts as DEFAULT, so a first DEFAULT request is a no-op.
    /// </summary>
    private AIM_STATE animState = AIM_STATE.DEFAULT;
    public void SwitchAimState(AIM_STATE state)
    {
        // The early return matters because UpdateMove requests SNIPE on every frame the button is
        // held.
        if (this.animState == state)
            return;

        this.animState = state;

        if (state == AIM_STATE.DEFAULT)
        {
            sensitivity = 0.05f;

            //瞄准线
            checkLine.localPosition = checkLineDefaultPos;
            checkLine.localEulerAngles = checkLineDefaultRota;
            aimPoint.localPosition = aimPointDefaultPos;
            aimPointImage.sprite = defaultAimTexture;
            weapon.transform.localPosition = weapon.fromPos;
        }
        else if (state == AIM_STATE.SNIPE)
        {
            // Caches the hand rotation before zeroing it, so the scope view points straight along
            // the hand's parent.
            snipeCacheMoveValue = myHand.transform.localEulerAngles;
            myHand.transform.localEulerAngles = Vector3.zero;
            // Three weapon ids get their own aim-line and reticle offsets; every other scoped
            // weapon uses the second set.
            if (weapon.Id == "1101" || weapon.Id == "11011" || weapon.Id == "11012")
            {
                //瞄准线
                checkLine.localPosition = new Vector3(0.076f, 0, 0);
                checkLine.localEulerAngles = new Vector3(00, 0, 0);
                aimPoint.localPosition = new Vector3(0.11f, 0.07f, 3.0f);
            }
            else
            {
                checkLine.localPosition = new Vector3(0.06f, 0, 0);
                checkLine.localEulerAngles = new Vector3(-0.6f, -0.2f, 0);
                aimPoint.localPosition = new Vector3(0.085f, 0.07f, 3.0f);
            }
            aimPointImage.sprite = snipeAimTexture;
            // The weapon model moves to its per-id scope position, or to the listed vector for ids
            // missing from SNIPE_AIM_POSTIONS.
            weapon.transform.localPosition = Weapon.TryFindValueWithDic(Weapon.SNIPE_AIM_POSTIONS, weapon.Id, new Vector3(-0.0528f, -0.045f, -0.1f));
            sensitivity = 0.05f;
        }
    }

    public void OnEnemyDead()
    {
        aimKillAnim.Play();
    }

    //响应更新
    private void UpdateMove()
    {
        // The Down, held and Up checks are exclusive and in this order, so on the press frame only
        // the drag baseline is set and nothing rotates.
        if (Input.GetMouseButtonDown(0))
        {
            weapon.TryBeginCanShooting();

            preTouchPos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            weapon.TryBeginCanShooting();

            Around(Input.mousePosition);
            // A scoped weapon switches to SNIPE only with ammo left and more than one real-time
            // second after changeWeaponTime. Example: with changeWeaponTime 10.0, holding at 10.8
            // stays DEFAULT and holding at 11.2 switches.
            if (weapon.IsSnipe)
            {
                if (weapon.Ammo > 0 && Time.realtimeSinceStartup - weapon.changeWeaponTime > 1.0f)//冷却时间大于1
                    SwitchAimState(AIM_STATE.SNIPE);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Release order: shooting is closed, the default layout is restored, then the weapon
            // gets its own mouse-up handling.
            weapon.TryCloseCanShooting();

            SwitchAimState(AIM_STATE.DEFAULT);

            weapon.OnMyMouseUp();
        }
    }

    public void ResetPosition()
    {
        // The chained assignment sets the live reticle transform and the stored defaults to the
        // same values.
        this.aimPoint.localPosition = this.aimPointDefaultPos = new Vector3(0.05f, 0.27f, 3.0f);
        this.aimPoint.localScale = this.aimPointDefaultScale = new Vector3(0.15f, 0.15f, 0.15f);
        this.aimPointDefaultRota = this.aimPoint.localEulerAngles;

        // A yaw of 180 is the centre of the 155–205 yaw window that TryFixOutLimit enforces.
        mainCamera.transform.eulerAngles = new Vector3(MAIN_CAMERA_ROTATE_X, 180, 0);
    }

    private void Around(Vector3 mousePosition)
    {
        Vector3 curTouchPos = mousePosition;

        //偏移量 ====防止出界===
        if (curTouchPos.x < 0 || curTouchPos.x > Screen.width || curTouchPos.y < 0 || curTouchPos.y > Screen.height)
        {
            weapon.TryCloseCanShooting();

            if (preTouchPos != INVALID_POINT)
            {
                preTouchPos = INVALID_POINT;
            }
            return;
        }

        if (preTouchPos == INVALID_POINT)
        {
            preTouchPos = curTouchPos;
            return;
        }
        // The y delta is negated. Example with a player setting of 1: a 100-pixel drag to the
        // right gives 100 × 0.05 = 5, under the clamp; with a setting of 3 it gives 15, which is
        // clamped to 10.
        Vector3 offset = curTouchPos - preTouchPos;
        preTouchPos = curTouchPos;
        offset.y *= -sensitivity * GameDataManager.Instance.Sensitivity;
        offset.x *= sensitivity * GameDataManager.Instance.Sensitivity;
        if (Mathf.Abs(offset.x) > 10)
            offset.x = offset.x > 0 ? 10 : -10;
        if (Mathf.Abs(offset.y) > 10)
            offset.y = offset.y > 0 ? 10 : -10;

        //## offset缩放
        if (GameDataManager.Instance.IsFixedPerspective || weapon.IsSnipe || weapon.Id == "1081")//###瞄准镜状态则视角不动---
        {
            AroundCamera(offset);
        }
        else
        {
            AroundHand(offset);
        }

        //瞄准线
        ResetAimScaleWithMoveY();
    }

    private Vector3 snipeCacheMoveValue = INVALID_POINT;
    //手绕着相机
    private void AroundHand(Vector3 offset)
    {
        // Swaps the delta into (pitch, yaw); a Lerp from zero at 0.3 simply scales it. Example: a
        // delta of x 10, y 5 becomes pitch 1.5, yaw 3.
        offset = Vector3.Lerp(Vector3.zero, new Vector3(offset.y, offset.x, 0), 0.3f);

        offset = TryFixOutLimit(offset, false);//上下左右满足条件限定范围-瞄准镜视角不变

        if (offset.x == 0 && offset.y == 0)//判断视角角度界限——视角固定不动
            return;

        // The hand gets the full delta and the camera half, so the camera trails the hand; the
        // limits are checked against the camera's angles, not the hand's.
        myHand.transform.localEulerAngles += offset;
        mainCamera.transform.eulerAngles += offset / 2;
    }

    //相机绕着手
    private void AroundCamera(Vector3 offset)
    {
        // Camera mode scales the swapped delta by 0.5 instead of 0.3, and the camera takes all of
        // it.
        offset = Vector3.Lerp(Vector3.zero, new Vector3(offset.y, offset.x, 0), 0.5f);

        offset = TryFixOutLimit(offset, true);

        if (offset.x == 0 && offset.y == 0)
            return;
        mainCamera.transform.eulerAngles += offset;
    }

    private Vector3 TryFixOutScene(Vector3 v3)
    {
        if (v3.y < 0)
        {
            v3.y = 360 + v3.y;
        }
        if (v3.y > 360)
        {
            v3.y = v3.y - 360;
        }
        if (v3.y > 100)
        {
            if (v3.y < (animState == AIM_STATE.SNIPE ? 320 : 330))
            {
                v3.y = animState == AIM_STATE.SNIPE ? 320 : 330;
            }
        }
        if (v3.y < 100)
        {
            if (v3.y > (animState == AIM_STATE.SNIPE ? 40 : 30))
            {
                v3.y = animState == AIM_STATE.SNIPE ? 40 : 30;
            }
        }
        return v3;
    }

    //固定死 相机上下左右的 旋转
    private Vector3 TryFixOutLimit(Vector3 offset, bool isMoveCamera)
    {
        float fx = offset.x;//vertical
        float fy = offset.y;//horizontal
        float fz = offset.z;//depth

        //相机旋转
        if (isMoveCamera)
        {
            Vector3 cameraAngles = mainCamera.transform.eulerAngles;//初始x是15度 y初始180度
            //限制==左右角度155-205
            if (offset.y < 0 && cameraAngles.y <= (155))
            {
                // Yaw is blocked only in the direction that would leave the 155–205 window, so
                // moving back toward the centre still works.
                fy = 0;
            }
            else if (offset.y > 0 && cameraAngles.y >= (205))
            {
                fy = 0;
            }

            //限制==上下角度-25到35
            if (offset.x < 0 && cameraAngles.x > 180 && cameraAngles.x <= 335)
            {
                // Euler pitch wraps, so looking up reads as above 180. Upward motion stops once
                // pitch is in (180, 335], about -25 degrees, and downward motion once it is in
                // [35, 180).
                fx = 0;
            }
            else if (offset.x > 0 && cameraAngles.x < 180 && cameraAngles.x >= 35)
            {
                fx = 0;
            }
        }
        else//手绕着相机
        {
            Vector3 cameraAngles = mainCamera.transform.eulerAngles;
            // Hand mode uses a tighter window on the camera's angles: pitch 5–24, and yaw 170–190.
            // Because the camera only turns half as far as the hand, the hand can go further than
            // that.
            if (offset.x < 0 && cameraAngles.x <= 5)
            {
                fx = 0;
            }
            else if (offset.x > 0 && cameraAngles.x >= 24)
            {
                fx = 0;
            }
            if (offset.y < 0 && cameraAngles.y < 180 && cameraAngles.y <= 170)
            {
                fy = 0;
            }

            else if (offset.y > 0 && cameraAngles.y > 180 && cameraAngles.y >= 190)
            {
                fy = 0;
            }

        }
        // The depth component passes through unchanged; both callers pass zero.
        return new Vector3(fx, fy, fz);
    }

    //根据上下移动调整瞄准线的大小
    private void ResetAimScaleWithMoveY()
    {
        // Scoped weapons keep a fixed reticle and weapon position.
        if (weapon.IsSnipe) return;

        //瞄准线对应移动
        float factor = Weapon.TryFindValueWithDic(Weapon.HAND_MOVE_Y_WITH_AROUND, weapon.Id, 0.0f);//默认值0 不作缩放
        if (factor != 0)//这个值为0的默认没有缩放
        {
            // The forward shift is skipped only when the weapon has a RELOAD_HAND_POS entry and
            // also reports that reload position as set.
            Vector3? reloadHandPos = Weapon.TryFindValueWithDic<Vector3?>(Weapon.RELOAD_HAND_POS, weapon.Id, null);
            if (!reloadHandPos.HasValue || !weapon.IsSetedReloadPos)
            {
                Vector3 eulerAngles = weapon.transform.localEulerAngles;
                // Only weapon pitch above 300 (tilted up, in wrapped degrees) shifts it. Example:
                // pitch 350 with factor 0.01 gives (350 − 360) × 0.01 = −0.1, so z sits 0.1 behind
                // fromPos.
                if (eulerAngles.x > 300)
                {
                    float offset = (eulerAngles.x - 360) * factor;
                    weapon.transform.localPosition = new Vector3(weapon.fromPos.x, weapon.fromPos.y, weapon.fromPos.z + offset);
                }
            }
        }
        else//默认缩放
        {
            // Unwraps pitch to signed degrees, then scales the reticle by 1 + (pitch − 15) / 200.
            // Example: with a default scale of 0.15, pitch 35 gives factor 0.1 and scale 0.165,
            // and pitch −25 gives factor −0.2 and scale 0.12.
            float xAngle = mainCamera.transform.eulerAngles.x;
            if (xAngle > 100)
                xAngle -= 360;

            float factorXAngle = (xAngle - MAIN_CAMERA_ROTATE_X) / 200;
            aimPointRect.localScale = this.aimPointDefaultScale + this.aimPointDefaultScale * factorXAngle;
        }
    }

    public void OnWeaponShoot()
    {
        // Each shot advances one step and plays that step's clip; at STEP4 the state holds and
        // AimStep5Scale replays on every later shot.
        switch (this.aimScaleState)
        {
            case AimScaleState.NONE:
                this.aimScaleState = AimScaleState.STEP1;
                this.aimAnim.Play("AimStep1Scale");
                break;
            case AimScaleState.STEP1:
                this.aimScaleState = AimScaleState.STEP2;
                this.aimAnim.Play("AimStep2Scale");
                break;
            case AimScaleState.STEP2:
                this.aimScaleState = AimScaleState.STEP3;
                this.aimAnim.Play("AimStep3Scale");
                break;
            case AimScaleState.STEP3:
                this.aimScaleState = AimScaleState.STEP4;
                this.aimAnim.Play("AimStep4Scale");
                break;
            case AimScaleState.STEP4:
                this.aimAnim.Play("AimStep5Scale");
                break;
        }
    }

    public enum AIM_STATE
    {
        NONE,
        DEFAULT,
        SNIPE
    }

    public enum AimScaleState
    {
        NONE,
        STEP1,
        STEP2,
        STEP3,
        STEP4
    }
}
