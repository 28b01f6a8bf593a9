/*
 * Runs one play session of a bubble-shooter level as a finite state machine over GameState. A
 * single GameManager is kept in static fields, so any class can read or switch the state. Methods
 * named State_Enter, State_Update and State_Exit are the per-state handlers driven through fsm,
 * and each _Exit records its own state through SetPrevState. A level goes SheetDownLoad → Init →
 * Start → Reload, then loops Reload → Ready → Shoot or SkillShoot → BubblePop → BubbleObject1 →
 * BubbleDrop → BubbleObject2 → Reload until it ends in GameClearDrop or GameOver. Update handlers
 * poll tagged scene objects each frame and move on once nothing is still popping or dropping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FiniteStateMachine.StateMachine;
using Firebase.Analytics;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// SheetDownLoad is value 0, so the static eGameState, which is never assigned before the first
    /// ChangeState, starts in SheetDownLoad and Awake passes that state to StateMachine.Initialize.
    /// </summary>
    public enum GameState
    {
        SheetDownLoad = 0,
        Init,
        Start,
        Tutorial,
        Reload,
        Ready,
        Shoot,
        SkillShoot,
        SkillPop11111,
        BubblePop,
        BubbleDrop,
        BubbleObject1,
        BubbleObject2,
        BubbleSwap,
        GameClearDrop,
        GameClearShoot,
        GameClear,
        GameOver,
    }
    /// <summary>
    /// Held by the first GameManager to wake. A destroyed Unity object compares equal to null, so
    /// once the owning scene unloads, the next GameManager to Awake takes the slot instead of
    /// destroying itself.
    /// </summary>
    private static GameManager s_Instance = null;
    /// <summary>
    /// Static and rebuilt by each Awake that becomes the instance; ChangeState always forwards to
    /// whichever machine was built last.
    /// </summary>
    private static StateMachine<GameState> fsm;
    /// <summary>
    /// Mirror of the current state, used by ChangeState to drop repeated requests. Being static, it
    /// outlives scene loads and becomes the starting state handed to the next Initialize.
    /// </summary>
    private static GameState eGameState;
    /// <summary>
    /// Written only through SetPrevState by the _Exit handlers; Reload_Enter reads it to tell a
    /// return from Ready apart from a fresh reload.
    /// </summary>
    private static GameState ePrevState;

    public static GameManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    /// <summary>
    /// Lets callers check whether a GameManager has woken before using Instance, which returns null
    /// until then.
    /// </summary>
    public static bool IsInstance()
    {
        // 생성여부 확인
        if (s_Instance == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A second GameManager destroys itself and returns before Initialize, so the existing fsm is
    /// not replaced. The surviving one starts the machine in whatever eGameState holds:
    /// SheetDownLoad on first launch, or SheetDownLoad again after a popup callback reset it.
    /// </summary>
    void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        fsm = StateMachine<GameState>.Initialize(this, eGameState);
    }

    public static GameState GetGameState()
    {
        return eGameState;
    }

    public static GameState GetPrevState()
    {
        return ePrevState;
    }

    public static void SetPrevState(GameState _State)
    {
        ePrevState = _State;
    }

    /// <summary>
    /// Requests for the current state are ignored, so a state's _Enter never runs twice in a row.
    /// eGameState is updated before fsm.ChangeState, so handlers run during the transition already
    /// see the new value through GetGameState.
    /// </summary>
    public static void ChangeState(GameState _GameState)
    {
        if (eGameState == _GameState)
        {
            return;
        }
        else
        {
            eGameState = _GameState;
            fsm.ChangeState(eGameState);
        }
    }

    /// <summary>
    /// Only reacts while a shot cycle is in play (Ready through BubbleSwap, as listed). Start,
    /// clear and game-over states are excluded, so pausing there opens nothing.
    /// </summary>
    private void OnApplicationPause(bool _pause)
    {
        if(GetGameState() == GameState.Ready
            || GetGameState() == GameState.Reload
            || GetGameState() == GameState.Shoot
            || GetGameState() == GameState.SkillShoot
            || GetGameState() == GameState.SkillPop11111
            || GetGameState() == GameState.BubblePop
            || GetGameState() == GameState.BubbleDrop
            || GetGameState() == GameState.BubbleObject1
            || GetGameState() == GameState.BubbleObject2
            || GetGameState() == GameState.BubbleSwap)
        {
            if (_pause == true)
            {
                // The popup is skipped while a purchase flow is flagged or a pause popup is
                // already stored. Storing it in objPopupPause is what stops repeated pause events
                // from stacking popups.
                if(ButtonManager.Instance.bPurchaseCheck == false && ButtonManager.Instance.objPopupPause == null)
                {
                    SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_CLICK);
                    ButtonManager.Instance.objPopupPause = SOLVITIX.Popup.Make<SOLVITIX.PopupPause>("PopupPause");
                    ButtonManager.Instance.objPopupPause.Show(GlobalData.canvasGameUI.GetComponent<RectTransform>()
                        , () =>
                        {
                            // The first callback leaves for the menu; the second does nothing
                            // beyond closing the popup.
                            SharkBabyMananger.Instance.ClearSharkBaby();
                            SceneManager.LoadSceneAsync("Menu");
                            // Going back to SheetDownLoad re-arms the start-up sequence; note that
                            // bSheetDownLoadDelay stays true on this instance.
                            ChangeState(GameState.SheetDownLoad);
                        }
                        , () =>
                        {

                        }
                        );
                }
            }
        }
    }

    /// <summary>
    /// Set on entering SheetDownLoad and never cleared here, so only bSheetDownLoadDelay limits the
    /// coroutine to one start.
    /// </summary>
    bool downloadready = false;

    void SheetDownLoad_Enter()
    {
        downloadready = true;
    }

    void SheetDownLoad_Update()
    {
        // bSheetDownLoadDelay makes the 0.1 s delay before Init start only once per object.
        if(downloadready && !bSheetDownLoadDelay)
        {
            // StartCoroutine runs SheetDownLoadDelay up to its first yield at once, so
            // bSheetDownLoadDelay is already true when this Update runs next frame and no second
            // coroutine starts.
            StartCoroutine(SheetDownLoadDelay());
        }
    }

    bool bSheetDownLoadDelay = false;

    /// <summary>
    /// Moves to Init 0.1 s after SheetDownLoad is entered; ChangeState ignores the call if
    /// something else already switched state.
    /// </summary>
    IEnumerator SheetDownLoadDelay()
    {
        bSheetDownLoadDelay = true;
        yield return new WaitForSeconds(0.1f);
        ChangeState(GameState.Init);
    }

    void SheetDownLoad_Exit()
    {
        SetPrevState(GameState.SheetDownLoad);
    }

    /// <summary>
    /// Indexed by the stage background id; any id outside the array falls back to 0, so the array
    /// needs at least one sprite or the assignment in Init_Enter throws.
    /// </summary>
    public Sprite[] sprBackgroundImage;

    /// <summary>
    /// Builds the level: picks a resolution, reads the level number, wires and initializes the
    /// managers, loads level data, applies the background, resets per-run counters and fills the
    /// UI. It must finish before Start, because later states use every manager through Instance.
    /// </summary>
    void Init_Enter()
    {
        Application.targetFrameRate = 60;

        //디파이스 성능에 따라 적합한 화면 해상도로 변경
        var orientation = (float)Screen.height / Screen.width;
        // Worked example: 1080×2340 is above 921600 pixels and its ratio 2.17 exceeds 16:9, so
        // 720×(int)(720×2.1667) = 720×1560 is requested. A 1536×2048 screen has ratio 1.33 and
        // falls to the last branch.
        if (Screen.width * Screen.height <= 921600)
        {
            //해상도 총합이 720P 이하이면 그대로
            Screen.SetResolution(Screen.width, Screen.height, true, 60);
        }
        else if(orientation > 1.7777778f)
        {
            //16:9이상 세로비율이면 720P비율로
            Screen.SetResolution(720, (int)(720 * ((float)Screen.height / Screen.width)), true, 60);
        }
        else
        {
            //16:9비율이면 1280 해상도로
            var width = Screen.height;
            // Here the long side (Screen.height) is scaled to 1280 and the width follows it: for
            // 1536×2048, 1280/2048 = 0.625 and round(1536×0.625) = 960, giving 960×1280.
            var value = 1280f / width;
            var result = Mathf.RoundToInt(Screen.width * value);
            Screen.SetResolution(result, 1280, true, 60);
        }

        // The level comes from the OpenLevel preference, defaulting to 1. The stage-clear "next"
        // callback adds one to this key before reloading, which is how the following Init picks up
        // the next level.
        GlobalData.nCurrentLevel = PlayerPrefs.GetInt("OpenLevel", 1);
        GlobalData.Init();

        // Requires a scene object named "-Manager" carrying every component below; without it Find
        // returns null and the first GetComponent call throws.
        GameObject Manager = GameObject.Find("-Manager");

        // Every InitInstance here runs before any of the Init calls further down, which reach the
        // managers through their static Instance properties.
        Manager.GetComponent<SkillManager>().InitInstance();
        Manager.GetComponent<BubbleManager>().InitInstance();
        Manager.GetComponent<ButtonManager>().InitInstance();
        Manager.GetComponent<PlayerManager>().InitInstance();
        Manager.GetComponent<ComboManager>().InitInstance();
        Manager.GetComponent<ScoreManager>().InitInstance();
        Manager.GetComponent<SkillProcess>().InitInstance();
        Manager.GetComponent<SharkBabyMananger>().InitInstance();
        Manager.GetComponent<ParticleManager>().InitInstance();
        Manager.GetComponent<TutorialManager>().InitInstance();

        // The catapult's two components live on the GlobalData catapult object, not on "-Manager",
        // so they are wired separately.
        GlobalData.objGameUICatapult.GetComponent<Catapult>().InitInstance();
        GlobalData.objGameUICatapult.GetComponent<UIUpdaterCatapult>().InitInstance();

        bool bTestMode = false;

        // Only a stored value of exactly 1 turns test mode on; a missing key reads as 0.
        if(PlayerPrefs.GetInt("TestMode") == 1)
        {
            bTestMode = true;
        }
        else
        {
            bTestMode = false;
        }
        
        // Level data must be loaded before the managers' Init calls below and before the
        // background lookup's result is used, as those steps work from the current level.
        LevelData.LoadLevel(GlobalData.nCurrentLevel, bTestMode);

        // 스테이지 배경 이미지 적용
        int nBgID = SOLVITIX.Stage.GetStageBG(GlobalData.nCurrentLevel);
        // Example: with 5 sprites, an id of 7 or -1 is replaced by 0, so the first sprite is
        // shown.
        if(nBgID < 0 || nBgID >= sprBackgroundImage.Length)
        {
            nBgID = 0;
        }

        Image background = GameObject.Find("-Map_Background").transform.Find("-Background").GetComponent<Image>();
        background.sprite = sprBackgroundImage[nBgID];

        // Second pass: each manager initializes its level state now that all instances exist and
        // LevelData is loaded.
        BubbleManager.Instance.BubbleInit();
        Catapult.Instance.Init();
        PlayerManager.Instance.Init();
        SkillManager.Instance.Init();
        ComboManager.Instance.Init();
        ScoreManager.Instance.Init();
        SharkBabyMananger.Instance.Init();
        ParticleManager.Instance.Init();
        TutorialManager.Instance.Init();
        SkillProcess.Instance.Init();
        ButtonManager.Instance.Init();

        SOLVITIX.Tutorial.Init();
        
        BubbleOctopus.Init();
        BubbleStar.Init();

        // Rescue, continue and free-use counters are reset, so a retry or next level starts with
        // fresh limits instead of those from the previous run.
        PlayerManager.Instance.CheckRescueCount(true);
        SOLVITIX.PopupGameOver.ResetContinueCount();
        SOLVITIX.User.UseFreeContinueCnt = 0;
        SOLVITIX.PopupItemShop.bFreeUse = false;

        // Outside test mode, bClearStage follows the saved score (any score above 0 counts as
        // cleared). In test mode it keeps whatever value it had before.
        if(bTestMode == false)
        {
            //스테이지 클리어 상태이면 기존 상단바로...
            if(SOLVITIX.Stage.GetScore(GlobalData.nCurrentLevel) > 0)
            {
                GlobalData.bClearStage = true;
            }
            else
            {
                GlobalData.bClearStage = false;
            }
        }

        // The top, bottom and catapult UI are initialized last, after the level, counters and
        // bClearStage are set.
        GameObject.Find("-TopUI").GetComponent<UIUpdaterTop>().Init();
        GameObject.Find("-BottomUI").GetComponent<UIUpdaterBottom>().Init();
        GlobalData.objGameUICatapult.GetComponent<UIUpdaterCatapult>().Init();

        PlayerPrefs.SetInt("GameLoading", 1);

        // Cleared on every Init entry, so Init_Update schedules exactly one InitDelay per entry.
        bInitDelay = false;
    }

    bool bInitDelay = false;

    void Init_Update()
    {
        if(!bInitDelay)
        {
            bInitDelay = true;
            StartCoroutine(InitDelay());
        }
    }

    void Init_Exit()
    {
        SetPrevState(GameState.Init);
    }

    /// <summary>
    /// Holds Init for 0.5 s before Start.
    /// </summary>
    IEnumerator InitDelay()
    {
        yield return new WaitForSeconds(0.5f);
        ChangeState(GameState.Start);
    }

    /// <summary>
    /// The BGM is chosen by offset from BG_CHAPTER1: a stage BGM value of 2 selects the entry two
    /// places after BG_CHAPTER1. Bubble and box colliders stay off until Start_Update sees the
    /// scroll finish.
    /// </summary>
    void Start_Enter()
    {
        SOLVITIX.Sound.PlayBgm((SOLVITIX.Sound.eType)((byte)SOLVITIX.Sound.eType.BG_CHAPTER1 + SOLVITIX.Stage.GetStageBGM(GlobalData.nCurrentLevel)));
        BubbleManager.Instance.SetBubbleObjectCollider(false);
        BubbleManager.Instance.SetBoxObjectCollider(false);
        BubbleManager.Instance.BubbleScrollUpStart();

        bReadyGo = false;
    }

    /// <summary>
    /// Guards Start_Update so the ready-go sequence and collider re-enable happen once per Start
    /// entry.
    /// </summary>
    bool bReadyGo = false;
    void Start_Update()
    {
        // bScrollReady is a static flag on BubbleManager; Start waits on it here, after
        // Start_Enter began the scroll-up.
        if(BubbleManager.bScrollReady == true && bReadyGo == false)
        {
            bReadyGo = true;
            StartCoroutine(ReadyGoCorutine());
            BubbleManager.Instance.SetBubbleObjectCollider(true);
            BubbleManager.Instance.SetBoxObjectCollider(true);
        }
    }

    void Start_Exit()
    {
        SetPrevState(GameState.Start);
    }

    /// <summary>
    /// Timeline after the scroll is ready: 0.3 s wait, "ready" banner, 1.2 s wait, optional costume
    /// banner plus "go" banner, 0.9 s wait, then Reload. Each banner is destroyed after the length
    /// of its animator's current state on layer 0.
    /// </summary>
    IEnumerator ReadyGoCorutine()
    {
        yield return new WaitForSeconds(0.3f);

        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_READYGO);
        GameObject objReady = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/ready_go1", typeof(GameObject)), GlobalData.canvasGameUI.transform);
        objReady.GetComponent<Animator>().enabled = true;
        Destroy(objReady.gameObject, objReady.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        
            yield return new WaitForSeconds(1.2f);
            
        // The costume banner appears only when USE_COSTUME is stored as non-zero; a missing key
        // reads as 0 and skips it.
        if (PlayerPrefs.GetInt("USE_COSTUME") != 0)
        {
            GameObject objCostumeInfo = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/costume_info", typeof(GameObject)), GlobalData.canvasGameUI.transform);
            objCostumeInfo.GetComponent<Animator>().enabled = true;
            Destroy(objCostumeInfo.gameObject, objCostumeInfo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        }
        GameObject objGo = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/ready_go2", typeof(GameObject)), GlobalData.canvasGameUI.transform);
        objGo.GetComponent<Animator>().enabled = true;
        Destroy(objGo.gameObject, objGo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

        yield return new WaitForSeconds(0.9f);

        ChangeState(GameState.Reload);
    }

    /// <summary>
    /// Runs at the start of every shot cycle, including after a continue from GameOver.
    /// </summary>
    void Reload_Enter()
    {
        BubbleManager.Instance.SetBubbleScroll();
        Catapult.Instance.SetSpawn(true);

        // Coming back from Ready (the extra-bubble path) keeps the armed skill. Any other previous
        // state, such as BubbleObject2, GameOver or Start, resets it.
        if (GetPrevState() != GameState.Ready)
        {
            SkillManager.Instance.ResetSkill();
        }

        BubbleStarfish.SetPopStarfish(false);
    }

    /// <summary>
    /// Does nothing until the bubble scroll reports ready. The clear test comes before the
    /// out-of-shots test, so if the last shot rescues the last target (rescue 0, shots 0), the
    /// level is cleared rather than lost.
    /// </summary>
    void Reload_Update()
    {
        if(BubbleManager.bScrollReady == true)
        {
            if(PlayerManager.Instance.GetRescueCount() == 0)
            {
                ChangeState(GameState.GameClearDrop);
            }
            else if(PlayerManager.Instance.GetShowCount() <= 0)
            {
                ChangeState(GameState.GameOver);
            }
            else
            {
                // Danger starts once remaining shots drop to GlobalData.nBubbleCountDanger or
                // below; the hurry-up notice is shown only if it is not already up.
                if(PlayerManager.Instance.GetShowCount() <= GlobalData.nBubbleCountDanger)
                {
                    CharacterManager.Instance.SetAnimationBool("bDanger", true);
                    if(PlayerManager.Instance.GetHurryUp() == false)
                    {
                        PlayerManager.Instance.ShowHurryUp();
                    }
                }
                else
                {
                    CharacterManager.Instance.SetAnimationBool("bDanger", false);
                }

                // Runs every frame until the catapult reports ready. The first fill of a level
                // uses CreateCatapultStartBubble; later cycles reload the next bubble and create a
                // new one.
                if(Catapult.Instance.GetCreateStartBubble())
                {
                    Catapult.Instance.ReloadBubble();
                    Catapult.Instance.CreateCatapultBubble();
                }
                else
                {
                    Catapult.Instance.CreateCatapultStartBubble();
                }

                if (Catapult.Instance.GetCatapultReady())
                {
                    ChangeState(GameState.Ready);
                }
            }
        }
    }

    void Reload_Exit()
    {
        SetPrevState(GameState.Reload);
    }

    /// <summary>
    /// Plays the ready animation, then checks for a tutorial. A tutorial is looked up only when
    /// none is running and none has just ended; its id depends on the level and the current move
    /// count, and 0 or below means none.
    /// </summary>
    void Ready_Enter()
    {
        UIUpdaterCatapult.Instance.ReadyBubbleAnimation();
        if (!TutorialManager.Instance.IsTutorial() && !TutorialManager.Instance.GetEndTutorial())
        {
            int nTuID = TutorialManager.Instance.GetTutorialXMLID(GlobalData.nCurrentLevel, PlayerManager.Instance.GetMoveCount());
            if(nTuID > 0)
            {
                TutorialManager.Instance.SetTutorialData(nTuID);
                TutorialManager.Instance.TutorialInit();
            }
        }
        // Color check and rescue pop count reset run on every Ready entry, tutorial or not.
        Catapult.Instance.NotColorCheck();
        BubbleRescue.ResetRescuePopCount();
    }

    //마우스 에디터
    bool bTouchBegin;
    /// <summary>
    /// Both flags persist between frames. bObjectTouch is set when a press starts over a UI element
    /// and cleared only on release, so aiming and shooting stay blocked for that whole press.
    /// </summary>
    bool bObjectTouch;

    /// <summary>
    /// Handles the aiming turn: swap requests, the extra-bubble reload, touch or mouse input, the
    /// angle limits and tutorial gating. It fires a shot only on release, when every check passes;
    /// a shot leads to Shoot, or to SkillShoot when a skill is armed.
    /// </summary>
    void Ready_Update()
    {
        // A swap request leaves Ready at once; nothing else runs in Ready this frame.
        if(Catapult.Instance.GetCatapultSwap())
        {
            ChangeState(GameState.BubbleSwap);
            if (TutorialManager.Instance.IsTutorial() && TutorialManager.Instance.IsTutorialSwap())
            {
                TutorialManager.Instance.TutorialNext();
            }
            return;
        }

        // With the extra-bubble item active, no second extra bubble yet and at least one shot
        // taken, control returns to Reload to fill the catapult. There is no return, so the input
        // handling below still runs this frame.
        if (PlayerManager.Instance.GetItemExtraBubble() && Catapult.Instance.GetCatapultExtraBubble2() == null && PlayerManager.Instance.GetShootCount() > 0)
        {
            ChangeState(GameState.Reload);
        }

        bool bTouchSuccess = false; //마우스업 터치 릴리즈

        // On mobile, input is read only while exactly one finger is down; two-finger frames
        // neither aim nor release.
        if(Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(Input.touchCount == 1)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began
                    || Input.GetTouch(0).phase == TouchPhase.Stationary
                    || Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    bTouchBegin = true;

                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // With touchCount at 1, this loop checks only finger 0, marking the press
                        // as a UI press if it started over an EventSystem object.
                        for (int i = 0; i < Input.touchCount; ++i)
                        {
                            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(i))
                            {
                                bObjectTouch = true;
                            }
                        }
                    }

                    
                }

                // A release counts as a shot only if the press began in this state (bTouchBegin)
                // and not over UI. The aim guide and Aim00 trigger are cleared either way.
                if(Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if(bTouchBegin == true)
                    {
                        bTouchBegin = false;
                        {
                            if(bObjectTouch == false)
                                bTouchSuccess = true;

                            Catapult.Instance.SetDraw(false);
                            CharacterManager.Instance.ResetAnimationTrigger("Aim00");
                            CharacterManager.Instance.SetAnimationTrigger("Idle00");

                            bObjectTouch = false;
                        }
                    }
                }
            }

            //bObjectTouch로 UI버튼 동작 중에 다시 터치 드래그하는 버그 방지
            if(bTouchBegin == true && bObjectTouch == false)
            {
                ReadyTouchEvent();
            }
        }
        else
        {
            // Desktop mirror of the touch logic, using the left mouse button: down over UI marks a
            // UI press, up fires unless it was one, held drags the aim.
            if (Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    bObjectTouch = true;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (bObjectTouch == false)
                    bTouchSuccess = true;

                Catapult.Instance.SetDraw(false);
                CharacterManager.Instance.ResetAnimationTrigger("Aim00");
                CharacterManager.Instance.SetAnimationTrigger("Idle00");

                bObjectTouch = false;
            }
            

            //bObjectTouch로 UI버튼 동작 중에 다시 터치 드래그하는 버그 방지
            if (Input.GetMouseButton(0) && bObjectTouch == false)
            {
                ReadyTouchEvent();
            }
        }

        // The pointer is converted through WorldToScreenPoint, then scaled by the map's localScale
        // and by map rect size over screen size. Example for the second step: x 540 on a 1080-wide
        // screen with a 720-wide rect and scale 1 becomes 540×720/1080 = 360.
        RectTransform scalePos = GameObject.Find("-GameUI_Map").GetComponent<RectTransform>();
        Vector3 v3MousePosition = RectTransformUtility.WorldToScreenPoint(Camera.main, Input.mousePosition);
        v3MousePosition.x = v3MousePosition.x * scalePos.transform.localScale.x;
        v3MousePosition.y = v3MousePosition.y * scalePos.transform.localScale.y;
        v3MousePosition.x = v3MousePosition.x * scalePos.rect.width / Screen.width;
        v3MousePosition.y = v3MousePosition.y * scalePos.rect.height / Screen.height;
		
        // The catapult position goes through the same WorldToScreenPoint call, without the extra
        // scaling, and the normalized difference gives the aim direction.
        Vector3 v3CatapultPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, Catapult.Instance.GetCatapultPosition());
        Vector2 v2ShootDirection = (v3MousePosition - v3CatapultPosition).normalized;

        float mouseClickDistance = Vector2.Distance(v3MousePosition, v3CatapultPosition);
        // Releases closer than 40 units to the catapult are ignored below, so a tap on the
        // catapult itself does not shoot.
        float shootClickDistance = 40;
        float shootDegree = MathHelper.MathDegree.Vector2ToDegree(v2ShootDirection);

        // A direction outside 16 to 164 degrees (except exactly -90) cancels the shot and drops
        // the aim pose, even while the button is still held.
        if((shootDegree < 16 && shootDegree > -90) || (shootDegree > 164 || shootDegree < -90))
        {
            bTouchSuccess = false;
            Catapult.Instance.SetDraw(false);
            CharacterManager.Instance.ResetAnimationTrigger("Aim00");
            CharacterManager.Instance.SetAnimationTrigger("Idle00");
        }

        // During a tutorial, a release only shoots on a shoot step whose last text is shown, and
        // only at every target or at the listed target cell. Otherwise the tutorial advances if
        // its step is complete, and the shot is dropped.
        if (bTouchSuccess && TutorialManager.Instance.IsTutorial())
        {
            // On level 6, any tutorial release returns here without shooting or advancing.
            if(GlobalData.nCurrentLevel == 6)
            {
                return;
            }
            else if (TutorialManager.Instance.IsTutorialShoot())
            {
                if(TutorialManager.Instance.IsLastText())
                {
                    if (TutorialManager.Instance.IsTutorialTargetAllBubble())
                    {
                        
                    }
                    else if (TutorialManager.Instance.IsTutorialTargetBubble(Catapult.Instance.GetLastTargetBubble().GetRow(), Catapult.Instance.GetLastTargetBubble().GetCol()))
                    {

                    }
                    else
                    {
                        bTouchSuccess = false;
                        return;
                    }
                }
                else
                {
                    if(TutorialManager.Instance.IsTutorialComplet())
                        TutorialManager.Instance.TutorialNext();

                    bTouchSuccess = false;
                    return;
                }
            }
            else
            {
                if (TutorialManager.Instance.IsTutorialComplet())
                    TutorialManager.Instance.TutorialNext();

                bTouchSuccess = false;
                return;
            }
        }


        // A shot needs a loaded catapult bubble that is not already moving. It also needs an aim y
        // of at least GlobalData.fLowAngle and a release at least 40 units from the catapult.
        if (bTouchSuccess == true && Catapult.Instance.GetCatapultBubble() != null && Catapult.Instance.GetCatapultBubble().GetisMoving() == false)
        {
            if (v2ShootDirection.y < GlobalData.fLowAngle)
            {
                return;
            }
            else if(mouseClickDistance < shootClickDistance)
            {
                return;
            }

            // The bubble flies along the catapult's guide direction; v2ShootDirection serves only
            // for the angle and distance checks above.
            Catapult.Instance.GetCatapultBubble().ShootBubble(Catapult.Instance.GetGuideNorDirection());
            UIUpdaterCatapult.Instance.ShootBubbleAnimation();
            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_FIRE);
            BubbleManager.Instance.ResetChecked();
            // The move count rises before the state change, and the next Ready_Enter uses it to
            // look up tutorials.
            PlayerManager.Instance.AddMoveCount();

            // With a skill armed, a green skill also makes the bubble reflect. Clearing both skill
            // flags sends SkillShoot_Update into its first-collision branch.
            if (SkillManager.Instance.GetIsSkill())
            {
                if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    Catapult.Instance.GetCatapultBubble().SetReflect(true);
                }

                Catapult.Instance.SetSkillReady(false);
                Catapult.Instance.SetSkillPopReady(false);
                ChangeState(GameState.SkillShoot);
            }
            else
            {
                ChangeState(GameState.Shoot);
            }
        }
    }

    /// <summary>
    /// The guide is hidden on any exit. A shoot-step tutorial advances on every exit from Ready,
    /// including to BubbleSwap or Reload.
    /// </summary>
    void Ready_Exit()
    {
        SetPrevState(GameState.Ready);
        Catapult.Instance.SetDraw(false);

        if(TutorialManager.Instance.IsTutorial())
        {
            if(TutorialManager.Instance.IsTutorialShoot())
            {
                TutorialManager.Instance.TutorialNext();
            }
        }
    }

    /// <summary>
    /// Called each frame while a press is held. It shows the guide and aim pose unless a swap is
    /// pending; during a tutorial, only on a shoot step's last text. Shoot00 and Idle00 are reset
    /// before Aim00 is set, so a trigger left from an earlier press cannot fire after it.
    /// </summary>
    void ReadyTouchEvent() // mouse drag event
    {
        if (Catapult.Instance.GetCatapultSwap() == false)
        {
            if(TutorialManager.Instance.IsTutorial())
            {
                if(TutorialManager.Instance.IsTutorialShoot())
                {
                    if(TutorialManager.Instance.IsLastText())
                    {
                        Catapult.Instance.SetDraw(true);
                        CharacterManager.Instance.ResetAnimationTrigger("Shoot00");
                        CharacterManager.Instance.ResetAnimationTrigger("Idle00");
                        CharacterManager.Instance.SetAnimationTrigger("Aim00");
                    }
                    else
                    {

                    }
                }
                else
                {
                }
            }
            else
            {
                Catapult.Instance.SetDraw(true);
                CharacterManager.Instance.ResetAnimationTrigger("Shoot00");
                CharacterManager.Instance.ResetAnimationTrigger("Idle00");
                CharacterManager.Instance.SetAnimationTrigger("Aim00");
            }
        }
    }

    /// <summary>
    /// Each ordinary shot costs one from the shot count. bLastCollisionProcess is cleared so
    /// Shoot_Update starts without a pending special collision.
    /// </summary>
    void Shoot_Enter()
    {
        BubbleManager.bLastCollisionProcess = false;
        PlayerManager.Instance.DecreaseShowCount(1);
        CharacterManager.Instance.ResetAnimationTrigger("Idle00");
        CharacterManager.Instance.ResetAnimationTrigger("Aim00");
        CharacterManager.Instance.SetAnimationTrigger("Shoot00");

        TutorialManager.Instance.SetEndTutorial(false);
    }

    /// <summary>
    /// Waits for the flying bubble to collide. A plain hit attaches it and goes to BubblePop. If
    /// the hit bubble claims the collision, the shot waits for the catapult bubble to be destroyed,
    /// then goes to BubblePop or BubbleDrop by the hit bubble's type.
    /// </summary>
    void Shoot_Update()
    {
        Bubble catapultBubble = Catapult.Instance.GetCatapultBubble();
        Bubble lastCollisionBubble = catapultBubble.GetLastCollisionBubble();

        if(BubbleManager.bLastCollisionProcess == false)
        {
            if(catapultBubble.GetCollision())
            {
                if(lastCollisionBubble != null)
                {
                    // A true result hands the collision to the hit bubble. The flag blocks this
                    // branch on later frames and arms the second check below.
                    if(lastCollisionBubble.BubbleLastCollisionProcess(catapultBubble))
                    {
                        BubbleManager.bLastCollisionProcess = true;
                    }
                    else
                    {
                        catapultBubble.CollisionBubble();
                        ChangeState(GameState.BubblePop);
                    }
                }
                else
                {
                    catapultBubble.CollisionBubble();
                    ChangeState(GameState.BubblePop);
                }
            }
        }

        // catapultBubble reads as null once Unity has destroyed it. Skill and star bubbles keep
        // the combo and pop; any other type breaks the combo and goes to BubbleDrop.
        if(BubbleManager.bLastCollisionProcess == true && catapultBubble == null)
        {
            if (lastCollisionBubble.GetBubbleType() == BubbleType.SkillRed || lastCollisionBubble.GetBubbleType() == BubbleType.SkillYellow || lastCollisionBubble.GetBubbleType() == BubbleType.SkillBlue)
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.Keep);
                ChangeState(GameState.BubblePop);
			}
            else if(lastCollisionBubble.GetBubbleType() == BubbleType.Star)
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.Keep);
                ChangeState(GameState.BubblePop);
            }
            else
            {
                ComboManager.Instance.ComboProcess(ComboManager.ComboType.False);
                ChangeState(GameState.BubbleDrop);
            }
        }
    }

    void Shoot_Exit()
    {
        SetPrevState(GameState.Shoot);
    }

    /// <summary>
    /// A skill shot also costs one shot. For a green skill other than 11111, the green effect
    /// starts and the skill_turtle_cover prefab is attached to the flying bubble at local position
    /// 0, scale 1.
    /// </summary>
    void SkillShoot_Enter()
    {
        SkillProcess.Instance.ResetSkillCount();

        PlayerManager.Instance.DecreaseShowCount(1);

        if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
        {
            SkillProcess.Instance.SkillEffect(0, 0, SkillManager.SkillColor.Green, 0);

            GameObject objEffect = Instantiate(Resources.Load("Prefabs/character/skill_turtle_cover", typeof(GameObject)), Catapult.Instance.GetCatapultBubble().transform) as GameObject;
            objEffect.transform.localScale = Vector3.one;
            objEffect.transform.SetParent(Catapult.Instance.GetCatapultBubble().transform);
            objEffect.transform.localPosition = Vector3.zero;
        }

        TutorialManager.Instance.SetEndTutorial(false);
    }

    /// <summary>
    /// Works in phases on the skill flags. While SkillReady is false, it waits for the first
    /// collision. When SkillReady is set and SkillPopReady is not, the skill starts at the bubble's
    /// cell. Green shots stop at their reflect limits. While SkillPopReady is set, it pops and
    /// waits for pops and effects to finish, then relaunches a green bubble or goes to BubblePop.
    /// </summary>
    void SkillShoot_Update()
    {
        Bubble catapultBubble = Catapult.Instance.GetCatapultBubble();

        if (Catapult.Instance.GetSkillReady() == false)
        {
            if(Catapult.Instance.GetCatapultBubble().GetCollision() == true)
            {
                // Skill code 11111 starts its process at cell (0, 0), pops the catapult bubble and
                // moves to SkillPop11111, ending this frame.
                if(SkillManager.Instance.GetSkillCode() == 11111)
                {
                    SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), 0, 0);
                    catapultBubble.SetCollision(false);
                    catapultBubble.BubblePop(BubblePopType.Skill);
                    ChangeState(GameState.SkillPop11111);
                    return;
                }

                // For green skills, the bounce direction is stored, both flags are set and the
                // skill fires at the hit bubble. A green collision with no last-hit bubble does
                // nothing this frame.
                if(SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    Bubble lastCollisionBubble = catapultBubble.GetLastCollisionBubble();
                    if (lastCollisionBubble != null)
                    {
                        if (GlobalData.bGreenReflectCircle)
                        {
                            // Circle mode stores the vector from the hit bubble to the catapult
                            // bubble, pointing away from the bubble that was struck.
                            Catapult.Instance.SetSkillGreenDir(catapultBubble.transform.position - lastCollisionBubble.transform.position);
                        }
                        else
                        {
                            //그린버섯 스킬의 발동 각도 수정
                            Vector3 origin = catapultBubble.transform.position;
                            Vector3 target = lastCollisionBubble.transform.position;

                            Vector3 v3LastShootDir = catapultBubble.GetLastShootDir();

                            // Unless |dx| exceeds |dy| by at least 0.06, the contact is treated as
                            // top or bottom, otherwise as side. Example: origin (0, 0), target
                            // (0.1, 0.5): 0.1 − 0.5 = −0.4, so top/bottom. Origin is below and the
                            // last y 0.95 is not negative, so (0.3, 0.95) becomes (0.3, −0.95).
                            if (Mathf.Abs(origin.x - target.x) - Mathf.Abs(origin.y - target.y) < 0.06f)
                            {
                                if (origin.y - target.y < 0.0f)
                                {
                                    if (v3LastShootDir.y < 0.0f)
                                    {
                                        v3LastShootDir.x = -v3LastShootDir.x;
                                    }
                                    else
                                    {
                                        v3LastShootDir.y = -v3LastShootDir.y;
                                    }
                                }
                                else
                                {
                                    if (v3LastShootDir.y > 0.0f)
                                    {
                                        v3LastShootDir.x = -v3LastShootDir.x;
                                    }
                                    else
                                    {
                                        v3LastShootDir.y = -v3LastShootDir.y;
                                    }
                                }
                            }
                            else
                            {
                                // Side contact: moving toward the struck bubble flips x, while
                                // already moving away flips y. Example: bubble left of target with
                                // last direction (0.8, 0.6) becomes (−0.8, 0.6).
                                if (origin.x - target.x < 0.0f)
                                {
                                    if (v3LastShootDir.x < 0.0f)
                                    {
                                        v3LastShootDir.y = -v3LastShootDir.y;
                                    }
                                    else
                                    {
                                        v3LastShootDir.x = -v3LastShootDir.x;
                                    }
                                }
                                else
                                {
                                    if (v3LastShootDir.x > 0.0f)
                                    {
                                        v3LastShootDir.y = -v3LastShootDir.y;
                                    }
                                    else
                                    {
                                        v3LastShootDir.x = -v3LastShootDir.x;
                                    }
                                }
                            }

                            Catapult.Instance.SetSkillGreenDir(v3LastShootDir);
                        }
                        // Setting both flags skips the start-skill phase below and lets the pop
                        // phase run; skill count 0 means no skill step is pending.
                        Catapult.Instance.SetSkillPopReady(true);
                        Catapult.Instance.SetSkillReady(true);
                        SkillProcess.Instance.SetSkillCount(0);
                        // Skill code 10010 pops only the struck bubble, and only when its color
                        // value lies in 0–4 or 19–24; other colors are left unpopped.
                        if (SkillManager.Instance.GetSkillCode() == 10010)
                        {
                            if(((int)lastCollisionBubble.GetColor() >= 0 && (int)lastCollisionBubble.GetColor() < 5) ||
                                ((int)lastCollisionBubble.GetColor() >= 19 && (int)lastCollisionBubble.GetColor() < 25))
                            {
                                lastCollisionBubble.SetPopFlag(true, 0.0f);
                                lastCollisionBubble.PopStarter(BubblePopType.Skill);
                            }
                        }
                        else
                        {
                            // Other green codes start the skill at the struck cell, then call
                            // PopStarter on every Bubble-tagged object.
                            SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), lastCollisionBubble.GetRow(), lastCollisionBubble.GetCol());
					
                            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");
                            foreach(GameObject bubbleObject in bubbleList)
                            {
                               bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // Non-green skills attach the bubble and set SkillReady only. With
                    // SkillPopReady still false, the next block starts the skill at the bubble's
                    // own cell in the same frame.
                    Catapult.Instance.GetCatapultBubble().CollisionBubble();

                    Catapult.Instance.SetSkillReady(true);
                }        
            }        
        }

        // Runs once per launch, because SkillPopReady is set first; the skill starts at the
        // catapult bubble's cell before any pop starts.
        if(Catapult.Instance.GetSkillReady() == true && Catapult.Instance.GetSkillPopReady() == false)
        {
            Catapult.Instance.SetSkillPopReady(true);
            SkillProcess.StartSkillProcess(SkillManager.Instance.GetSkillCode(), catapultBubble.GetRow(), catapultBubble.GetCol());

            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");

            foreach(GameObject bubbleObject in bubbleList)
            {
                bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }
        }

        // A green shot that has used up its reflect count or reflect-effect count ends here. With
        // no effect left in the skill-effect layer and no skill step pending, the bubble pops and
        // BubblePop follows once no pop is still flagged.
        if(catapultBubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode())
            || catapultBubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
        {
            if(SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
            {
                if(SkillManager.Instance.GetSkillCode() != 11111 && GlobalData.objGameUISkillEffect.transform.childCount == 0 && SkillProcess.Instance.GetSkillCount() <= 0)
                {
                    int nCount = 0;
                    GameObject[] popBubbleList = GameObject.FindGameObjectsWithTag("PopBubble");
                    foreach (GameObject bubbleObject in popBubbleList)
                    {
                        if (bubbleObject.GetComponent<Bubble>().GetPopFlag())
                        {
                            nCount++;
                        }
                    }

                    if(catapultBubble != null)
                    {
                        catapultBubble.SetCollision(false);
                        catapultBubble.BubblePop(BubblePopType.Skill);
                    }

                    if(nCount == 0)
                    {
                        ChangeState(GameState.BubblePop);
                    }
                    return;
                }   
            }
        }

        // PopStarter is called on every Bubble each frame while pops are pending, and the number
        // of PopBubble objects still flagged to pop is counted.
        if(Catapult.Instance.GetSkillPopReady())
        {
            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");

            foreach (GameObject bubbleObject in bubbleList)
            {
                bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }

            int nCount = 0;
            GameObject[] popBubbleList = GameObject.FindGameObjectsWithTag("PopBubble");
            foreach (GameObject bubbleObject in popBubbleList)
            {
                if (bubbleObject.GetComponent<Bubble>().GetPopFlag())
                {
                    nCount++;
                }
            }
            // For code 10010, a relaunch happens when no reflect limit is reached. After striking
            // a skill bubble, it also needs no pending pop and an empty effect layer; any other
            // green hit relaunches at once.
            if(SkillManager.Instance.GetSkillCode() == 10010)
            {
                bool bSkillBubbleHit = false;
                BubbleType lastType = Catapult.Instance.GetCatapultBubble().GetLastCollisionBubble().GetBubbleType();
                bool bPassCondition = false;

                if (lastType == BubbleType.SkillRed || lastType == BubbleType.SkillYellow || lastType == BubbleType.SkillBlue)
                {
                    bSkillBubbleHit = true;
                }

                if (catapultBubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()))
                {

                }
                else if (catapultBubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
                {

                }
                else if (bSkillBubbleHit)
                {
                    if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111 && nCount == 0 && GlobalData.objGameUISkillEffect.transform.childCount == 0)
                    {
                        bPassCondition = true;
                    }
                }
                else if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
                {
                    bPassCondition = true;
                }

                // Clearing both flags sends the relaunched bubble back to the first-collision
                // phase, so each bounce repeats the cycle until a reflect limit is hit.
                if (bPassCondition)
                {
                    Catapult.Instance.SetSkillPopReady(false);
                    Catapult.Instance.SetSkillReady(false);
                    if (GlobalData.bGreenReflectCircle)
                    {
                        Vector2 v2Dir = Catapult.Instance.GetSkillGreenDir();
                        // Circle mode turns the stored vector into degrees and back: (1, 1) gives
                        // 45 degrees, then a unit vector along 45 degrees.
                        catapultBubble.ShootBubble(MathHelper.MathDegree.DegreeToVector2(Mathf.Atan2(v2Dir.y, v2Dir.x) * 180 / Mathf.PI).normalized);
                    }
                    else
                    {
                        catapultBubble.ShootBubble(Catapult.Instance.GetSkillGreenDir());
                    }
                    return;
                }
            }

            // Waits until nothing is flagged to pop, the effect layer is empty and no skill step
            // is pending. Green codes other than 10010 then relaunch unless a reflect limit is
            // reached; every other skill goes to BubblePop.
            if(nCount == 0 && GlobalData.objGameUISkillEffect.transform.childCount == 0 && SkillProcess.Instance.GetSkillCount() <= 0)
            {
                if (SkillManager.Instance.GetSkillCode() != 10010 && SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green))
                {
                    Catapult.Instance.SetSkillPopReady(false);
                    Catapult.Instance.SetSkillReady(false);

                    if (catapultBubble.GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()))
                    {

                    }
                    else if (catapultBubble.GetReflectEffectCount() >= SkillManager.Instance.GetSkillReflectEffect(SkillManager.Instance.GetSkillCode()))
                    {

                    }
                    else if (SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) && SkillManager.Instance.GetSkillCode() != 11111)
                    {
                        if (GlobalData.bGreenReflectCircle)
                        {
                            Vector2 v2Dir = Catapult.Instance.GetSkillGreenDir();
                            catapultBubble.ShootBubble(MathHelper.MathDegree.DegreeToVector2(Mathf.Atan2(v2Dir.y, v2Dir.x) * 180 / Mathf.PI).normalized);
                        }
                        else
                        {
                            catapultBubble.ShootBubble(Catapult.Instance.GetSkillGreenDir());
                        }
                        return;
                    }
                }
                else
                {
                    ChangeState(GameState.BubblePop);                       
                }
            }
        }
    }

    void SkillShoot_Exit()
    {
        SetPrevState(GameState.SkillShoot);
    }

    /// <summary>
    /// Shared timing for the whale skill; SkillPop11111_Enter resets all three, so each use starts
    /// from time 0.
    /// </summary>
    static bool bSkill11111;
    static float fSkillTime;
    static bool bSkill11111Sound;

    /// <summary>
    /// Starts the whale skill at the catapult bubble's position, with the character animation, item
    /// sound and blue skill particle. A second sound follows after 0.5 s.
    /// </summary>
    void SkillPop11111_Enter()
    {
        bSkill11111 = false;
        fSkillTime = 0;
        bSkill11111Sound = false;

        CharacterManager.Instance.SetAnimationTrigger("SkillStart");

        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_USE_ITEM);
        StartCoroutine(Sound11111());
        SkillProcess.Instance.SkillEffectWhale(Catapult.Instance.GetCatapultBubble().transform.position, GlobalData.objGameUISkillEffect.transform, 0.0f);

        ParticleManager.Instance.ParticleSkillReady(SkillManager.SkillColor.Blue, Catapult.Instance.GetCatapultBubble().transform.position);
    }

    IEnumerator Sound11111()
    {
        yield return new WaitForSeconds(0.5f);
        SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_WHALESTART);
    }

    /// <summary>
    /// Once the whale mouth object exists, every frame pulls each Bubble flagged to pop along a
    /// curve toward it. Once the mouth has appeared and gone again, all remaining bubbles are
    /// popped and play moves to BubblePop; bSkill11111 stops an early exit before the mouth first
    /// appears.
    /// </summary>
    void SkillPop11111_Update()
    {
        GameObject whaleMouth = GameObject.Find("whale_skill_mouth");
        fSkillTime += Time.deltaTime;

        // The second whale sound plays once, when accumulated skill time reaches 1.5 s.
        if (!bSkill11111Sound && fSkillTime >= 1.5f)
        {
            bSkill11111Sound = true;
            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_WHALESHARK);
        }

        if (whaleMouth != null)
        {
            bSkill11111 = true;
            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");
            List<Bubble> listPopBubble = new List<Bubble>();

            foreach (GameObject bubbleObject in bubbleList)
            {
                Bubble popBubble = bubbleObject.GetComponent<Bubble>();
                if (popBubble.GetPopFlag())
                {
                    listPopBubble.Add(popBubble);
                }
            }

            foreach (Bubble bubble in listPopBubble)
            {
                // Row-major grid index: row 3, column 4 maps to 3 × nMaxCol + 4 in listBoxGrid.
                int nCell = bubble.GetRow() * BubbleManager.nMaxCol + bubble.GetCol();

                // Columns are staggered by 0.12 and even rows by a further 0.03. Example at skill
                // time 1.0 for row 4, column 2: 1.0 − 0.7 − 0.24 − 0.03 = 0.03.
                float fTimeDelay = fSkillTime - 0.7f + -(bubble.GetCol() * 0.12f);
                if (bubble.GetRow() % 2 == 0)
                {
                    fTimeDelay -= 0.03f;
                }

                Vector3 v3CenterPosition = new Vector3(BubbleManager.listBoxGrid[nCell].transform.position.x, 0.5f, BubbleManager.listBoxGrid[nCell].transform.position.z);
                // The curve runs from the cell's grid position through a point with the same x and
                // z and y 0.5, to the whale mouth; the staggered time is its first argument.
                bubble.transform.position = MathHelper.MathVector2.BezierCurve(fTimeDelay, BubbleManager.listBoxGrid[nCell].transform.position,
                    v3CenterPosition, whaleMouth.transform.position);

                // A bubble within 0.5 units of the mouth starts its skill pop.
                if (Vector2.Distance(bubble.transform.position, whaleMouth.transform.position) < 0.5f)
                {
                    bubble.PopStarter(BubblePopType.Skill);
                }
            }
        }

        if (bSkill11111 && whaleMouth == null)
        {
            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");

            foreach (GameObject bubbleObject in bubbleList)
            {
                bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }
            ChangeState(GameState.BubblePop);
        }
    }

    /// <summary>
    /// Swaps the character from SkillStart to SkillEnd on leaving the whale skill.
    /// </summary>
    void SkillPop11111_Exit()
    {
        SetPrevState(GameState.SkillPop11111);
        CharacterManager.Instance.ResetAnimationTrigger("SkillStart");
        CharacterManager.Instance.SetAnimationTrigger("SkillEnd");
    }

    /// <summary>
    /// Only an ordinary shot that the hit bubble did not claim is resolved here. Skill shots and
    /// claimed collisions already started their pops, and BubblePop_Update finishes them.
    /// </summary>
    void BubblePop_Enter()
    {
        if (!SkillManager.Instance.GetIsSkill()) //스킬 버블 팝 에디터
        {
            if (!BubbleManager.bLastCollisionProcess)
            {
                BubbleManager.listInkToColor.Clear();

                Bubble bubble = Catapult.Instance.GetCatapultBubble();
                int nRow = bubble.GetRow();
                int nCol = bubble.GetCol();
                BubbleColor bubbleColor = bubble.GetColor();
                // The chain reaction starts from the landed bubble's cell and color with depth 0.
                // PopCluster then reports whether a group popped, which decides combo increase or
                // reset, combo score and sound.
                BubbleManager.Instance.ChainReaction(nRow, nCol, bubbleColor, 0);
                BubbleManager.Instance.UpdateBoxSize();
                bool bPopCluster = BubbleManager.Instance.PopCluster();
                BubbleManager.Instance.InkOpenStart(bPopCluster);
                if(bPopCluster)
                {
                    ComboManager.Instance.ComboProcess(ComboManager.ComboType.Increase);
                    ComboManager.Instance.ShowComboEffect();
                    ScoreManager.Instance.IncreaseComboScore(ComboManager.Instance.GetComboCount());
                    SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_MATCH);
                }
                else
                {
                    ComboManager.Instance.ComboProcess(ComboManager.ComboType.False);
                    SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_HIT);
                }

                //프레임 드랍 원인 1. (메모리 해제 burst by freed)
                GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");
                // PopStarter is called on every Bubble once; the existing comment notes this sweep
                // as a frame-drop cause.
                foreach (GameObject bubbleObject in bubbleList)
                {
                    bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Pop);
                }

                BubbleManager.Instance.ChangeStarfishToBase();

                // Switch and push checks use the landing cell, after the pops have started.
                BubbleManager.Instance.SwitchChangeToBase(nRow, nCol);
                BubbleManager.Instance.CheckPushBubble(nRow, nCol);
            }
        }
    }

    /// <summary>
    /// Waits until nothing is flagged to pop, no octopus step is running and the skill-effect layer
    /// is empty. For claimed collisions, it keeps calling PopStarter with the Skill type every
    /// frame.
    /// </summary>
    void BubblePop_Update()
    {
        if(BubbleManager.bLastCollisionProcess)
        {
            GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");

            foreach (GameObject bubbleObject in bubbleList)
            {
                bubbleObject.GetComponent<Bubble>().PopStarter(BubblePopType.Skill);
            }
        }

        int nPopCount = 0;
        GameObject[] popBubbleList = GameObject.FindGameObjectsWithTag("PopBubble");
        foreach (GameObject bubbleObject in popBubbleList)
        {
            if (bubbleObject.GetComponent<Bubble>().GetPopFlag())
            {
                nPopCount++;
            }
        }
        if(nPopCount == 0 && !BubbleOctopus.bOctopusProcess && GlobalData.objGameUISkillEffect.transform.childCount == 0)
        {
            ChangeState(GameState.BubbleObject1);
        }
    }

    /// <summary>
    /// The shot counter's plus/minus display is updated after every pop phase.
    /// </summary>
    void BubblePop_Exit()
    {
        SetPrevState(GameState.BubblePop);
        PlayerManager.Instance.ShowPlusMinus();
    }

    /// <summary>
    /// Anchors are checked before dropping starts, so bubbles left without support begin to fall.
    /// </summary>
    void BubbleDrop_Enter()
    {
        BubbleManager.Instance.CheckAnchorsStarter();
        GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");

        foreach (GameObject bubbleObject in bubbleList)
        {
            bubbleObject.GetComponent<Bubble>().BubbleDropStart();
        }
    }

    /// <summary>
    /// Both counts must reach zero, because a drop can still be waiting on pops flagged during
    /// BubblePop.
    /// </summary>
    void BubbleDrop_Update()
    {
        int nCount = 0;
        GameObject[] dropBubbleList = GameObject.FindGameObjectsWithTag("DropBubble");
        foreach (GameObject bubbleObject in dropBubbleList)
        {
            if(bubbleObject.GetComponent<Bubble>().GetDropFlag())
                nCount++;
        }

        int nPopCount = 0;
        GameObject[] popBubbleList = GameObject.FindGameObjectsWithTag("PopBubble");
        foreach (GameObject bubbleObject in popBubbleList)
        {
            if (bubbleObject.GetComponent<Bubble>().GetPopFlag())
                nPopCount++;
        }

        if(nCount == 0 && nPopCount == 0)
        {
            ChangeState(GameState.BubbleObject2);
        }
    }

    void BubbleDrop_Exit()
    {
        SetPrevState(GameState.BubbleDrop);
    }

    /// <summary>
    /// Pass-through state: its Update moves straight on to BubbleDrop.
    /// </summary>
    void BubbleObject1_Enter()
    {

    }

    void BubbleObject1_Update()
    {
        ChangeState(GameState.BubbleDrop);
    }

    void BubbleObject1_Exit()
    {
        SetPrevState(GameState.BubbleObject1);
    }

    /// <summary>
    /// Clears the used catapult bubble, then lets starfish breed and jellyfish spawn before the
    /// next Reload.
    /// </summary>
    void BubbleObject2_Enter()
    {
        Catapult.Instance.ClearCatapultBubble();

        BubbleManager.Instance.BreedStarfish();
        PlayerManager.Instance.CreateJellyfish();
    }

    /// <summary>
    /// BubbleObject2 lasts one frame, then returns to Reload to start the next shot cycle.
    /// </summary>
    void BubbleObject2_Update()
    {
        ChangeState(GameState.Reload);
    }

    void BubbleObject2_Exit()
    {
        SetPrevState(GameState.BubbleObject2);
    }

    /// <summary>
    /// On clear, every remaining bubble drops and any open pause popup is hidden, so it cannot stay
    /// over the clear sequence.
    /// </summary>
    void GameClearDrop_Enter()
    {
        GameObject[] bubbleList = GameObject.FindGameObjectsWithTag("Bubble");
        foreach (GameObject bubbleObject in bubbleList)
        {
            Bubble bubble = bubbleObject.GetComponent<Bubble>();
            bubble.BubbleDrop();
        }

        if(ButtonManager.Instance.objPopupPause != null)
        {
            ButtonManager.Instance.objPopupPause.Hide();
        }
    }

    /// <summary>
    /// GameClearShoot starts once no DropBubble is still flagged as dropping.
    /// </summary>
    void GameClearDrop_Update()
    {
        int nCount = 0;
        GameObject[] dropBubbleList = GameObject.FindGameObjectsWithTag("DropBubble");
        foreach (GameObject bubbleObject in dropBubbleList)
        {
            if (bubbleObject.GetComponent<Bubble>().GetDropFlag())
                nCount++;
        }

        if(nCount == 0)
        {
            ChangeState(GameState.GameClearShoot);
        }
    }

    void GameClearDrop_Exit()
    {
        SetPrevState(GameState.GameClearDrop);
    }

    /// <summary>
    /// Set when the 0.4 s GameClearNext wait starts, so the coroutine is not started again on later
    /// frames.
    /// </summary>
    bool bGameClearNext;

    /// <summary>
    /// The clear pose, banner and shooting of leftover bubbles start together.
    /// </summary>
    void GameClearShoot_Enter()
    {
        CharacterManager.Instance.SetAnimationTrigger("Clear00");
        StartCoroutine(GameClearRoutine());
        bGameClearNext = false;
    }

    /// <summary>
    /// Waits until the clear-shoot bubbles are used up, shots reach 0 and no enabled skill gauge of
    /// the four is full. Example: if skill 2 is enabled with gauge 10 of max 10, nGaugeOut is 1 and
    /// the wait continues.
    /// </summary>
    void GameClearShoot_Update()
    {
        if(BubbleManager.nClearShootCount == 0
            && bGameClearNext == false
            && PlayerManager.Instance.GetShowCount() == 0)
        {
            int nGaugeOut = 0;

            for(int i=0; i<4; ++i)
            {
                if (LevelData.GetSkill(i) != false)
                {
                    if (SkillManager.Instance.GetSkillGage(i) >= SkillManager.Instance.GetSkillGageMax(i))
                    {
                        nGaugeOut++;
                    }
                }
            }

            if(nGaugeOut == 0)
            {
                bGameClearNext = true;
                StartCoroutine(GameClearNext());
            }
        }
    }

    void GameClearShoot_Exit()
    {
        SetPrevState(GameState.GameClearShoot);
    }

    /// <summary>
    /// The stage_clear banner is destroyed after its animator state length. The success BGM starts,
    /// and leftover bubbles are shot after 0.7 s.
    /// </summary>
    IEnumerator GameClearRoutine()
    {
        GameObject objClear = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame_new/stage_clear", typeof(GameObject)), GlobalData.objGameUICombo.transform);
        objClear.transform.localScale = Vector3.one;
        Animator ani = objClear.GetComponent<Animator>();
        ani.enabled = true;
        Destroy(objClear, ani.GetCurrentAnimatorStateInfo(0).length);

        SOLVITIX.Sound.PlayBgm(SOLVITIX.Sound.eType.BG_MISSION_SUCCESS, false);
        yield return new WaitForSeconds(0.7f);
        BubbleManager.Instance.ClearShootBubble();
    }

    /// <summary>
    /// Adds 0.4 s before GameClear once the clear-shoot conditions hold.
    /// </summary>
    IEnumerator GameClearNext()
    {
        yield return new WaitForSeconds(0.4f);
        ChangeState(GameState.GameClear);
    }

    /// <summary>
    /// Opens the stage-clear popup; GameClear_Update then does nothing while the popup waits for
    /// input.
    /// </summary>
    void GameClear_Enter()
    {
        StartCoroutine(PopupStageClearShellBoxDelay(1.3f));
    }

    void GameClear_Update()
    {

    }

    void GameClear_Exit()
    {
        SetPrevState(GameState.GameClear);
    }

    /// <summary>
    /// Opens the stage-clear popup with level and score; the coroutine ends without waiting. Its
    /// three callbacks go to the menu, retry or move on, and each resets the state to SheetDownLoad
    /// so the next scene's start-up sequence begins there.
    /// </summary>
    IEnumerator PopupStageClearShellBoxDelay(float _fShellBoxDelay)
    {
        SOLVITIX.Popup.Make<SOLVITIX.PopupStageClear>("PopupStageClear")
            .Show(GlobalData.canvasGameUI.GetComponent<RectTransform>()
            , GlobalData.nCurrentLevel
            , ScoreManager.Instance.GetCurrentScore()
            , () =>
            {
                SharkBabyMananger.Instance.ClearSharkBaby();
                SceneManager.LoadSceneAsync("Menu");
                ChangeState(GameState.SheetDownLoad);
            }
            ,() =>
            {
                // Retry rewrites OpenLevel with its current value, so Init reloads the same level.
                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1));
                SharkBabyMananger.Instance.ClearSharkBaby();

                LoadingCanvas.LoadScene("Game", "Game");
                ChangeState(GameState.SheetDownLoad);
            }
            , () =>
            {
                // Next adds one to OpenLevel (7 becomes 8), which the next Init reads as the
                // level.
                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1) + 1);
                SharkBabyMananger.Instance.ClearSharkBaby();

                LoadingCanvas.LoadScene("Game", "Game");
                ChangeState(GameState.SheetDownLoad);
            }
            );
        yield break;
    }

    /// <summary>
    /// GameOver_Update does nothing; the routine and its popup drive everything after this.
    /// </summary>
    void GameOver_Enter()
    {
        StartCoroutine(GameOverRoutine());
    }

    void GameOver_Update()
    {

    }

    void GameOver_Exit()
    {
        SetPrevState(GameState.GameOver);
    }

    /// <summary>
    /// Shows the stage_fail banner, fail BGM and game-over pose, then opens the game-over popup
    /// after 2.2 s. Its callbacks go to the menu, retry, or continue back to Reload.
    /// </summary>
    IEnumerator GameOverRoutine()
    {
        GameObject objGameOver = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame_new/stage_fail", typeof(GameObject)), GlobalData.objGameUICombo.transform);
        objGameOver.transform.localScale = Vector3.one;
        Animator ani = objGameOver.GetComponent<Animator>();
        ani.enabled = true;
        Destroy(objGameOver, ani.GetCurrentAnimatorStateInfo(0).length);

        SOLVITIX.Sound.PlayBgm(SOLVITIX.Sound.eType.BG_MISSION_FAILED, false);

        CharacterManager.Instance.SetAnimationTrigger("Gameover00");
        yield return new WaitForSeconds(2.2f);

        SOLVITIX.Popup.Make<SOLVITIX.PopupGameOver>("PopupGameOver")
            .Show(GlobalData.canvasGameUI.GetComponent<RectTransform>()
            , GlobalData.nCurrentLevel
            , ScoreManager.Instance.GetCurrentScore()
            , () =>
            {
                // Both the menu and retry choices send STAGE_FAIL with the stage number to Unity
                // Analytics and through FirebaseManager before leaving; continuing sends neither.
                Analytics.CustomEvent("STAGE_FAIL", new Dictionary<string, object> { { "Stage", GlobalData.nCurrentLevel } });
                FirebaseManager.SendEvent("STAGE_FAIL", "Stage", GlobalData.nCurrentLevel);

                SharkBabyMananger.Instance.ClearSharkBaby();
                SceneManager.LoadSceneAsync("Menu");
                ChangeState(GameState.SheetDownLoad);
            }
            , () =>
            {
                Analytics.CustomEvent("STAGE_FAIL", new Dictionary<string, object> { { "Stage", GlobalData.nCurrentLevel } });
                FirebaseManager.SendEvent("STAGE_FAIL", "Stage", GlobalData.nCurrentLevel);

                PlayerPrefs.SetInt("OpenLevel", PlayerPrefs.GetInt("OpenLevel", 1));
                SharkBabyMananger.Instance.ClearSharkBaby();

                LoadingCanvas.LoadScene("Game", "Game");
                ChangeState(GameState.SheetDownLoad);
            }
            ,() =>
            {
                // Continue restores the chapter BGM and idle pose. It grants the shots set by
                // CONTINUE_TURN_QTY and returns to Reload, where the previous state GameOver makes
                // Reload_Enter reset the skill.
                SOLVITIX.Sound.PlayBgm((SOLVITIX.Sound.eType)((byte)SOLVITIX.Sound.eType.BG_CHAPTER1 + SOLVITIX.Stage.GetStageBGM(GlobalData.nCurrentLevel)));
                CharacterManager.Instance.ResetAnimationTrigger("Gameover00");
                CharacterManager.Instance.SetAnimationTrigger("Idle00");
                PlayerManager.Instance.ShowContinuePlus((int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.CONTINUE_TURN_QTY));
                ParticleManager.Instance.ParticleSkillUse(SkillManager.SkillColor.Yellow);
                ChangeState(GameState.Reload);
            }
            );
    }

    /// <summary>
    /// Entered from Ready when the catapult reports a swap; the change animation plays and the
    /// tutorial records the swap.
    /// </summary>
    void BubbleSwap_Enter()
    {
        CharacterManager.Instance.SetAnimationTrigger("Change00");
        TutorialManager.Instance.SetSwapTutorial();
    }

    /// <summary>
    /// Returns to Ready once the catapult clears its swap flag.
    /// </summary>
    void BubbleSwap_Update()
    {
        if (!Catapult.Instance.GetCatapultSwap())
        {
            ChangeState(GameState.Ready);
        }
    }

    /// <summary>
    /// The skill bubble is reloaded and the Change00 trigger reset on leaving the swap.
    /// </summary>
    void BubbleSwap_Exit()
    {
        SetPrevState(GameState.BubbleSwap);
        Catapult.Instance.ReloadSkillBubble();
        CharacterManager.Instance.ResetAnimationTrigger("Change00");
    }
}
