/*
 * Runs an in-game control panel with three skill slots and their cooldown overlays, a left/right
 * touch pad, attack, jump and skill buttons, and an auto-play block whose buttons cycle shared
 * options in GameContext.Options. OnEnable fills the slots from the inventory. It then uses the
 * client's game mode to decide whether auto play is on and whether its controls show, and
 * refreshes the option labels and minimal-mode tweens. OnDisable removes the listeners and clears
 * held input. Button callbacks mostly write shared GameContext flags (IsPaused, TouchPosition,
 * IsLoading, IsLoginPending) or call Perform on the player character. Update redraws cooldowns
 * each frame and repeats the attack while its button is held.
 */
using UnityEngine;

public class SkillPanelController : UiPanel
{
    public GameObject BadgeObject;
    public Collider2D TouchCollider;

    /// <summary>
    /// One on-screen skill button; entry i is filled by SetSkill and redrawn in Update from the
    /// character's Skills2[i].
    /// </summary>
    [System.Serializable]
    public class SkillSlot
    {
        public UISprite skillSpr;
        public UISprite gradeSpr;
        public UISprite coolTimeSpr;
        public UILabel secondLbl;
    }

    /// <summary>
    /// Update walks every entry, but OnEnable and the skill buttons address indices 0 to 2
    /// directly, so the inspector must supply at least three.
    /// </summary>
    public SkillSlot[] SkillSlots = null;

    public GameObject AutoModeRoot;
    public GameObject AutoOnObject;
    public UILabel AutoLabel;
    public GameObject ManualObject;
    public GameObject EscapeObject;
    public GameObject SkillOrderObject;
    public UILabel TargetLabel;
    public UILabel EscapeLabel;
    public UILabel SkillModeLabel;
    public Transform PadTransform;
    public UISprite LeftArrowSprite;
    public UISprite RightArrowSprite;
    public GameObject ToggleObject;
    public UILabel SkillOrderLabel;
    public TweenPosition OpenTween;
    public TweenPosition CloseTween;
    public TweenPosition FadeTween;
    public TweenPosition MenuTween;
    public TweenAlpha MenuAlphaTween;
    public TweenPosition[] HideTweens;


    /// <summary>
    /// Local copy of the auto state; OnEnable, OnNotifySuccessivePlayStop and OnClickAutoBtn set it
    /// together with the character's SetAuto and the visibility of the auto-only objects.
    /// </summary>
    private bool bAuto = false;

    /// <summary>
    /// Used by UpdateTouchPos to turn the touch's screen position into world space; looked up once
    /// in Awake.
    /// </summary>
    Camera mTouchCameraObject = null;
    /// <summary>
    /// Touch captured when the pad is pressed; its pos is re-read on each FixedUpdate, so sliding
    /// across the pad changes direction. Null means no pad touch.
    /// </summary>
    UICamera.MouseOrTouch lastTouch;

    /// <summary>
    /// Set while the attack button is held; Update turns it into one Attack perform per frame.
    /// </summary>
    bool bAttackPressed = false;

    // Key Pad
    Vector3 mTouchPosition = Vector3.zero;
    /// <summary>
    /// True between pad press and release, and gates the direction refresh in FixedUpdate.
    /// </summary>
    bool mbPadTouched = false;

    /// <summary>
    /// Last IsLoginPending value OnHideUI acted on; it starts false, so HideTweens play only once
    /// that flag actually differs.
    /// </summary>
    bool mbMinimalMode;

    /// <summary>
    /// Shows slot nIndex with the item's icon, icon colour and grade colour, and clears its
    /// countdown text and cooldown fill, so the slot looks ready until Update redraws it.
    /// </summary>
    void SetSkill(int nIndex, ItemInventory.SkillItem RecordData)
    {
        SkillSlots[nIndex].skillSpr.gameObject.SetActive(true);
        SkillSlots[nIndex].skillSpr.spriteName = RecordData.DisplayName;
        SkillSlots[nIndex].skillSpr.color = RecordData.GetIconColor();
        SkillSlots[nIndex].gradeSpr.color = GameDataTables.Instance.GetLevelColor(RecordData.Grade2);
        SkillSlots[nIndex].secondLbl.text = string.Empty;
        SkillSlots[nIndex].coolTimeSpr.fillAmount = 0f;
    }

    public override void Awake()
    {
        base.Awake();

        // Found by path, so the scene must hold a UI Root (2D) object with a child named Camera
        // that carries a Camera component.
        mTouchCameraObject = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Registered on every enable and removed in OnDisable, so the panel reacts to these events
        // only while enabled.
        EventDispatcher.Instance.AddListener("EVENT_NotifySuccessivePlayStop", new VoidCallback(OnNotifySuccessivePlayStop));
        EventDispatcher.Instance.AddListener("EVENT_HideUI", new VoidCallback(OnHideUI));

        if (true == GameContext.ClientHandler.IsEventMode())
        {
            // Event mode fills the slots from the whole inventory only when it holds exactly three
            // items, each cast to SkillItem; any other count hides all three slots.
            if (3 == ItemInventory.Instance.allItems.Count)
            {
                SetSkill(0, (ItemInventory.SkillItem)ItemInventory.Instance.allItems[0]);
                SetSkill(1, (ItemInventory.SkillItem)ItemInventory.Instance.allItems[1]);
                SetSkill(2, (ItemInventory.SkillItem)ItemInventory.Instance.allItems[2]);
            }
            else
            {
                SkillSlots[0].skillSpr.gameObject.SetActive(false);
                SkillSlots[1].skillSpr.gameObject.SetActive(false);
                SkillSlots[2].skillSpr.gameObject.SetActive(false);
            }
        }
        else
        {
            ItemInventory.Item ASR = null;

            // Outside event mode, equip slots 7, 8 and 9 feed skill slots 0, 1 and 2. An empty
            // equip slot hides its icon, which also makes Update skip that slot.
            ASR = ItemInventory.Instance.EquipSlotItems[7];
            if (null != ASR)
            {
                SetSkill(0, (ItemInventory.SkillItem)ASR);
            }
            else
            {
                SkillSlots[0].skillSpr.gameObject.SetActive(false);
            }

            ASR = ItemInventory.Instance.EquipSlotItems[8];
            if (null != ASR)
            {
                SetSkill(1, (ItemInventory.SkillItem)ASR);
            }
            else
            {
                SkillSlots[1].skillSpr.gameObject.SetActive(false);
            }

            ASR = ItemInventory.Instance.EquipSlotItems[9];
            if (null != ASR)
            {
                SetSkill(2, (ItemInventory.SkillItem)ASR);
            }
            else
            {
                SkillSlots[2].skillSpr.gameObject.SetActive(false);
            }
        }

        if (true == GameContext.ClientHandler.IsHuntMode() || true == GameContext.ClientHandler.IsIceDungeon() || true == GameContext.ClientHandler.IsBossMode() || true == GameContext.ClientHandler.IsLegendMode())
        {
            AutoLabel.text = GameContext.GetLocalizeString("#BTNNAME_AUTO");

            // In these modes a running AutoPlayManager forces auto on and hides the auto controls,
            // so the player cannot switch it off mid-run; otherwise the saved option decides.
            bAuto = AutoPlayManager.Instance.isRunning;

            AutoModeRoot.SetActive(!AutoPlayManager.Instance.isRunning);

            if (false == bAuto)
            {
                bAuto = GameContext.Options.bAuto;
            }

            // Auto play speeds the game by the buff multiplier, but only when that multiplier is
            // positive; for example, 2.0 sets timeScale to 2.
            if (true == bAuto && 0.0f < BuffManager.DropRate.SpeedMultiplier)
            {
                Time.timeScale = BuffManager.DropRate.SpeedMultiplier;
            }
        }
        else if (true == GameContext.ClientHandler.IsTrainingGround())
        {
            // The training ground always starts manual but keeps the auto toggle visible; every
            // other mode starts manual with the toggle hidden.
            bAuto = false;
            AutoModeRoot.SetActive(true);
        }
        else
        {
            bAuto = false;
            AutoModeRoot.SetActive(false);
        }

        GameContext.ClientHandler.MyCharacter.SetAuto(bAuto);

        // The escape, skill order and toggle objects share the auto state's visibility;
        // ManualObject is hidden in every case.
        AutoOnObject.SetActive(bAuto);
        ManualObject.SetActive(false);
        EscapeObject.SetActive(bAuto);
        SkillOrderObject.SetActive(bAuto);
        ToggleObject.SetActive(bAuto);

        bAttackPressed = false;

        UpdateState();

        // Called last so that minimal mode matches IsLoginPending if the flag changed while the
        // panel was disabled.
        OnHideUI();
    }

    void OnHideUI()
    {
        // Returns early when nothing changed, so repeated EVENT_HideUI fires do not replay the
        // tweens.
        if (mbMinimalMode == GameContext.IsLoginPending)
        {
            return;
        }

        mbMinimalMode = GameContext.IsLoginPending;

        // Every hide tween runs forward on entering minimal mode and backward on leaving it.
        for (int i = 0; i < HideTweens.Length; ++i)
        {
            if (true == mbMinimalMode)
            {
                HideTweens[i].PlayForward();
            }
            else
            {
                HideTweens[i].PlayReverse();
            }
        }
    }

    /// <summary>
    /// Restores the saved auto option after a successive-play run ends, and shows the auto controls
    /// that OnEnable hid while AutoPlayManager was running. Legend mode is not among the modes
    /// checked here.
    /// </summary>
    void OnNotifySuccessivePlayStop()
    {
        if (true == GameContext.ClientHandler.IsHuntMode() || true == GameContext.ClientHandler.IsIceDungeon() || true == GameContext.ClientHandler.IsBossMode())
        {
            bAuto = GameContext.Options.bAuto;

            if (null != GameContext.ClientHandler.MyCharacter)
            {
                GameContext.ClientHandler.MyCharacter.SetAuto(bAuto);
            }

            AutoModeRoot.SetActive(true);

            AutoOnObject.SetActive(bAuto);
            ManualObject.SetActive(false);
            EscapeObject.SetActive(bAuto);
            SkillOrderObject.SetActive(bAuto);
            ToggleObject.SetActive(bAuto);
        }
    }

    void OnDisable()
    {
        // Mirrors the registration in OnEnable, then drops any held pad, arrow or attack input and
        // clears IsPaused so no held state outlives the panel.
        EventDispatcher.Instance.RemoveListener("EVENT_NotifySuccessivePlayStop", new VoidCallback(OnNotifySuccessivePlayStop));
        EventDispatcher.Instance.RemoveListener("EVENT_HideUI", new VoidCallback(OnHideUI));

        lastTouch = null;
        mbPadTouched = false;

        LeftArrowSprite.color = Color.white;
        RightArrowSprite.color = Color.white;

        GameContext.IsPaused = false;

        bAttackPressed = false;
    }

    /// <summary>
    /// Rewrites the four option labels from GameContext.Options; every option button calls this
    /// after changing its value.
    /// </summary>
    void UpdateState()
    {
        if (true == GameContext.Options.bTargetNearEnemy)
        {
            TargetLabel.text = GameContext.GetLocalizeString("#PADPANEL_NEARENEMY");
        }
        else
        {
            TargetLabel.text = GameContext.GetLocalizeString("#PADPANEL_BOSS");
        }

        // iChaseFleeMode values 0 and 1 have their own labels; every other value, including the 2
        // reached through OnClickEscapeBtn, shows the escape label.
        if (0 == GameContext.Options.iChaseFleeMode)
        {
            EscapeLabel.text = GameContext.GetLocalizeString("#PADPANEL_NOTESCAPEFROMENEMY");
        }
        else if (1 == GameContext.Options.iChaseFleeMode)
        {
            EscapeLabel.text = GameContext.GetLocalizeString("#PADPANEL_VETERAN");
        }
        else
        {
            EscapeLabel.text = GameContext.GetLocalizeString("#PADPANEL_ESCAPEFROMENEMY");
        }

        // A non-negative fSkillManual is formatted into the auto-skill label, so 1.5 fills its
        // placeholder with 1.5; a negative value selects the manual label.
        if (0.0f <= GameContext.Options.fSkillManual)
        {
            SkillModeLabel.text = string.Format(GameContext.GetLocalizeString("#PADPANEL_SKILLAUTO"), GameContext.Options.fSkillManual);
        }
        else
        {
            SkillModeLabel.text = GameContext.GetLocalizeString("#PADPANEL_SKILLMANUAL");
        }

        if (true == GameContext.Options.bSkillOrder)
        {
            SkillOrderLabel.text = GameContext.GetLocalizeString("#PADPANEL_USESKILLINORDER");
        }
        else
        {
            SkillOrderLabel.text = GameContext.GetLocalizeString("#PADPANEL_USESKILLBYRANGE");
        }
    }

    /// <summary>
    /// Arrow buttons pause GameContext and point TouchPosition one way; the release only clears the
    /// pause and leaves the last direction in place.
    /// </summary>
    public void OnPressLeftBtn()
    {
        GameContext.IsPaused = true;

        GameContext.TouchPosition = Vector2.left;
    }

    public void OnReleaseLeftBtn()
    {
        GameContext.IsPaused = false;
    }

    /// <summary>
    /// Converts the held touch into the pad's local space and picks a side by x: zero or less is
    /// left, anything greater is right, and the arrow for the chosen side turns yellow. The world z
    /// is replaced by 0 before the inverse transform, so only the 2D position counts.
    /// </summary>
    void UpdateTouchPos()
    {
        if (null == lastTouch)
        {
            return;
        }

        mTouchPosition = mTouchCameraObject.ScreenToWorldPoint(lastTouch.pos);

        mTouchPosition = PadTransform.InverseTransformPoint(mTouchPosition.x, mTouchPosition.y, 0);
        if (mTouchPosition.x <= 0)
        {
            GameContext.TouchPosition = Vector2.left;

            LeftArrowSprite.color = Color.yellow;
            RightArrowSprite.color = Color.white;
        }
        else
        {
            GameContext.TouchPosition = Vector2.right;

            LeftArrowSprite.color = Color.white;
            RightArrowSprite.color = Color.yellow;
        }
    }

    public void OnPressPadBtn()
    {
        // Keeps UICamera's current touch so FixedUpdate can follow it while the finger stays down.
        lastTouch = UICamera.currentTouch;
        mbPadTouched = true;
        UpdateTouchPos();

        GameContext.IsPaused = true;
    }

    public void OnReleasePadBtn()
    {
        lastTouch = null;
        mbPadTouched = false;
        LeftArrowSprite.color = Color.white;
        RightArrowSprite.color = Color.white;
        GameContext.IsPaused = false;
    }

    /// <summary>
    /// Polls the held pad touch on the physics tick rather than once per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        if (mbPadTouched)
        {
            UpdateTouchPos();
        }
    }

    /// <summary>
    /// Only records the press; the attack itself fires from Update.
    /// </summary>
    public void OnPressAttackBtn()
    {
        if (true == GameContext.ClientHandler.IsPlaying())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                bAttackPressed = true;
            }
        }
    }

    public void OnReleaseAttackBtn()
    {
        bAttackPressed = false;
    }

    /// <summary>
    /// Jump is a single perform per click, unlike attack, which repeats while held.
    /// </summary>
    public void OnClickJumpBtn()
    {
        if (true == GameContext.ClientHandler.IsPlaying())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                GameContext.ClientHandler.MyCharacter.Perform(PlayerCharacter.ActionFlags.Jump, false);
            }
        }
    }

    public void OnPressStick()
    {

    }

    public void OnReleaseStick()
    {

    }

    void Update()
    {
        // A slot is drawn only if its icon is active and the character has a skill unit at the
        // same index in Skills2.
        for (int i = 0; i < SkillSlots.Length; ++i)
        {
            if (true == SkillSlots[i].skillSpr.gameObject.activeSelf && null != GameContext.ClientHandler.MyCharacter &&
                null != GameContext.ClientHandler.MyCharacter.Skills2[i].Unit)
            {
                PlayerCharacter.SkillSlot mySkill = GameContext.ClientHandler.MyCharacter.Skills2[i];

                float fCurrentTime = mySkill.RecoveryTimer;
                float fMaxTime = mySkill.Distance;

                // A ready skill shows no countdown; its fill mirrors HpRatio while SkillDuration
                // is positive and is empty otherwise.
                if (true == mySkill.IsReady)
                {
                    SkillSlots[i].secondLbl.text = string.Empty;
                    if (0.0f < GameContext.ClientHandler.MyCharacter.SkillDuration)
                    {
                        SkillSlots[i].coolTimeSpr.fillAmount = GameContext.ClientHandler.MyCharacter.HpRatio;
                    }
                    else
                    {
                        SkillSlots[i].coolTimeSpr.fillAmount = 0.0f;
                    }
                    continue;
                }

                // The countdown shows RecoveryTimer to one decimal, so 3.14 gives 3.1 and 0.7
                // gives 0.7; zero or less shows nothing.
                if (fCurrentTime <= 0.0f)
                {
                    SkillSlots[i].secondLbl.text = string.Empty;
                }
                else
                {
                    SkillSlots[i].secondLbl.text = fCurrentTime.ToString("#0.0");
                }
                // Outside a skill duration the fill is RecoveryTimer over Distance; for example, 2
                // of 8 gives 0.25.
                if (0.0f < GameContext.ClientHandler.MyCharacter.SkillDuration)
                {
                    SkillSlots[i].coolTimeSpr.fillAmount = GameContext.ClientHandler.MyCharacter.HpRatio;
                }
                else
                {
                    SkillSlots[i].coolTimeSpr.fillAmount = fCurrentTime / fMaxTime;
                }
            }
        }

        // The attack repeats every frame the button is held, but not while a skill duration is
        // running.
        if (true == bAttackPressed && null != GameContext.ClientHandler.MyCharacter && GameContext.ClientHandler.MyCharacter.SkillDuration <= 0.0f)
        {
            GameContext.ClientHandler.MyCharacter.Perform(PlayerCharacter.ActionFlags.Attack, false);
        }
    }

    /// <summary>
    /// Flips IsLoginPending and slides the menu in or out, then fires EVENT_HideUI so that
    /// listeners such as OnHideUI play the HideTweens to match.
    /// </summary>
    public void OnClickToggle()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        GameContext.IsLoginPending = !GameContext.IsLoginPending;

        if (GameContext.IsLoginPending == true)
        {
            MenuTween.PlayForward();

            MenuAlphaTween.PlayForward();
        }
        else
        {
            MenuTween.PlayReverse();

            MenuAlphaTween.PlayReverse();
        }

        EventDispatcher.Instance.FireEvent(false, "EVENT_HideUI");
    }

    public void OnClickTargetBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Switches between targeting the nearest enemy and the boss.
        GameContext.Options.bTargetNearEnemy = !GameContext.Options.bTargetNearEnemy;

        UpdateState();
    }

    public void OnClickEscapeBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Cycles 0 -> 1 -> 2 -> 0, through the three labels of UpdateState.
        if (2 <= GameContext.Options.iChaseFleeMode)
        {
            GameContext.Options.iChaseFleeMode = 0;
        }
        else
        {
            ++GameContext.Options.iChaseFleeMode;
        }

        UpdateState();
    }

    /// <summary>
    /// Steps by 0.5 up to 2.0 and then wraps to -1.0, giving the sequence 0, 0.5, 1.0, 1.5, 2.0,
    /// -1.0, -0.5, 0; both negative steps show the manual label.
    /// </summary>
    public void OnClickSkillManualBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        GameContext.Options.fSkillManual += 0.5f;

        if (2.0f < GameContext.Options.fSkillManual)
        {
            GameContext.Options.fSkillManual = -1.0f;
        }

        UpdateState();
    }

    public void OnClickSkillOrderBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // Switches between using skills in order and choosing them by range.
        GameContext.Options.bSkillOrder = !GameContext.Options.bSkillOrder;
        UpdateState();
    }


    public void OnClickAutoBtn()
    {
        SoundManager.Instance.PlaySND("ButtonClick", 0f);

        // No toggling while AutoPlayManager runs, though the click sound has already played.
        if (true == AutoPlayManager.Instance.isRunning)
        {
            return;
        }

        if (true == GameContext.ClientHandler.IsHuntMode() || true == GameContext.ClientHandler.IsIceDungeon() || true == GameContext.ClientHandler.IsBossMode() || true == GameContext.ClientHandler.IsLegendMode())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                // The toggle is saved to Options.bAuto, so later enables and
                // OnNotifySuccessivePlayStop start from it.
                bAuto = !bAuto;
                GameContext.Options.bAuto = bAuto;

                GameContext.ClientHandler.MyCharacter.SetAuto(bAuto);

                AutoOnObject.SetActive(bAuto);
                ManualObject.SetActive(false);
                EscapeObject.SetActive(bAuto);
                SkillOrderObject.SetActive(bAuto);
                ToggleObject.SetActive(bAuto);

                // Turning auto off resets timeScale to 1; turning it on applies the speed
                // multiplier only if it is positive and otherwise leaves timeScale as it was.
                if (true == GameContext.Options.bAuto)
                {
                    if (0.0f < BuffManager.DropRate.SpeedMultiplier)
                        Time.timeScale = BuffManager.DropRate.SpeedMultiplier;
                }
                else
                {
                    Time.timeScale = 1.0f;
                }
            }
            else
            {
                // Without a character the toggle is forced off, while Options.bAuto is left
                // unchanged.
                bAuto = false;
                AutoOnObject.SetActive(false);
            }
        }
        else if (true == GameContext.ClientHandler.IsTrainingGround())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                bAuto = !bAuto;
                GameContext.Options.bAuto = bAuto;

                GameContext.ClientHandler.MyCharacter.SetAuto(bAuto);

                AutoOnObject.SetActive(bAuto);
                ManualObject.SetActive(false);
                EscapeObject.SetActive(bAuto);
                SkillOrderObject.SetActive(bAuto);
                ToggleObject.SetActive(bAuto);

                // The training ground always runs at normal speed whatever the auto state; clicks
                // in any other mode change nothing beyond playing the sound.
                Time.timeScale = 1.0f;
            }
            else
            {
                bAuto = false;
                AutoOnObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Skill buttons come as press/release pairs. Release always clears IsLoading. Press sets
    /// IsLoading when CheckUseShield accepts the slot index; otherwise, outside a skill duration,
    /// it performs that skill with the second argument true.
    /// </summary>
    public void OnReleaseSkill1Btn()
    {
        GameContext.IsLoading = false;
    }

    public void OnPressSkill1Btn()
    {
        if (true == GameContext.ClientHandler.IsPlaying())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                if (true == CheckUseShield(0))
                {
                    GameContext.IsLoading = true;
                }
                else if (GameContext.ClientHandler.MyCharacter.SkillDuration <= 0.0f)
                {
                    GameContext.ClientHandler.MyCharacter.Perform(PlayerCharacter.ActionFlags.Skill1, true);
                }
            }
        }
    }

    public void OnReleaseSkill2Btn()
    {
        GameContext.IsLoading = false;
    }

    /// <summary>
    /// Same as OnPressSkill1Btn, for slot index 1 and Skill2.
    /// </summary>
    public void OnPressSkill2Btn()
    {
        if (true == GameContext.ClientHandler.IsPlaying())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                if (true == CheckUseShield(1))
                {
                    GameContext.IsLoading = true;
                }
                else if (GameContext.ClientHandler.MyCharacter.SkillDuration <= 0.0f)
                {
                    GameContext.ClientHandler.MyCharacter.Perform(PlayerCharacter.ActionFlags.Skill2, true);
                }
            }
        }
    }

    public void OnReleaseSkill3Btn()
    {
        GameContext.IsLoading = false;
    }

    /// <summary>
    /// Same as OnPressSkill1Btn, for slot index 2 and Skill3.
    /// </summary>
    public void OnPressSkill3Btn()
    {
        if (true == GameContext.ClientHandler.IsPlaying())
        {
            if (null != GameContext.ClientHandler.MyCharacter)
            {
                if (true == CheckUseShield(2))
                {
                    GameContext.IsLoading = true;
                }
                else if (GameContext.ClientHandler.MyCharacter.SkillDuration <= 0.0f)
                {
                    GameContext.ClientHandler.MyCharacter.Perform(PlayerCharacter.ActionFlags.Skill3, true);
                }
            }
        }
    }

    /// <summary>
    /// Right-hand counterpart of OnPressLeftBtn.
    /// </summary>
    public void OnPressRightBtn()
    {
        GameContext.IsPaused = true;
        GameContext.TouchPosition = Vector2.right;
    }

    public void OnReleaseRightBtn()
    {
        GameContext.IsPaused = false;
    }

    /// <summary>
    /// Receives the zero-based slot index from OnPressSkill1Btn to OnPressSkill3Btn; its result
    /// chooses between setting IsLoading and performing the skill.
    /// </summary>
    bool CheckUseShield(int nEnum)
    {
        return false;
    }
}
