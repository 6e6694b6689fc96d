/*
 * Runs an opt-in corruption mechanic. While total mastery is strictly between 22 and 32, the
 * authority can hold the transform key for three continuous seconds to accept it, which sets a
 * static flag and plays a first-time cutscene. Each frame, InternalUpdate checks the offer window,
 * counts the key hold and ticks the suffer timer; then CheckStaticMajinMode and CheckMajinMode
 * copy the static flag into this instance and apply the stat bonuses, aura and mark. Periodic
 * suffer episodes darken the screen through OnGUI until mastery is above 48, when a one-time
 * breakout ends them. Delayed steps run through Invoke by method name, so renaming those methods
 * stops them silently.
 */
using System;
using UnityEngine;
using EntityStates;
using UnityEngine.Networking;
using NS_KingModUtilities;

namespace NS_Vegeta
{
    public class MajinHandler : CharacterModComponent
    {
        /// <summary>
        /// Static flags are shared by every MajinHandler in the process and stay set until
        /// ResetStaticValues. The instance flag records whether this component has applied the
        /// activation effects yet.
        /// </summary>
        private static bool s_majinModeActive = false;
        private bool m_majinModeActive = false;

        /// <summary>
        /// These latches make each popup and one-off voice fire a single time: requested after the
        /// offer text, lost after the fade-away text, and one flag for each refusal voice line.
        /// </summary>
        private static bool s_majinModeRequested = false;
        private static bool s_majinModeLost = false;
        private static bool s_refuseVoiceDone_0 = false;
        private static bool s_refuseVoiceDone_1 = false;
        private static bool s_refuseVoiceDone_2 = false;
        /// <summary>
        /// Once a breakout sets this, the suffer timer stops ticking for every instance.
        /// </summary>
        private static bool s_majinDebuffsDisabled = false;
        /// <summary>
        /// All three bounds are compared strictly: the offer is open from 23 to 31 mastery, it
        /// closes above 32, and breakout needs more than 48.
        /// </summary>
        private readonly int MIN_MASTERY_FOR_MAJIN = 22;
        private readonly int MAX_MASTERY_FOR_MAJIN = 32;
        private readonly int MIN_MASTERY_FOR_BREAKOUT = 48;

        private const string m_firstTimeMajinTransformationStateName = "Majin_Transform_0";
        private const string m_majinSufferAnimationStateName = "Majin_Suffer_0";
        private const string m_majinBreakoutAnimationStateName = "Majin_Breakout_0";

        private TransformationHandler m_transformationHandler;

        #region UI
        /// <summary>
        /// Seconds the transform key has been held while in the main state; CheckStaticMajinMode
        /// activates the mode once this exceeds MIN_TIME_ACCEPT.
        /// </summary>
        private float m_buttonHeldTimer = 0f;
        private const float MIN_TIME_ACCEPT = 3f;
        /// <summary>
        /// These are the overlay alpha limits; the current alpha eases toward the target at a rate
        /// scaled by the speed multiplier.
        /// </summary>
        private const float MIN_FADE_VALUE = 0f;
        private const float MAX_FADE_VALUE = 0.4f;
        private float m_currentAlphaFadeValue = MIN_FADE_VALUE;
        private float m_targetAlphaFadeValue = MIN_FADE_VALUE;
        private float m_currentAlphaChangeSpeedMult = 1f;
        /// <summary>
        /// Grows while the overlay alpha is at least 0.3; after half a second the overlay is sent
        /// back toward zero.
        /// </summary>
        private float m_timeSpentBlinded = 0f;
        #endregion

        #region Buffs
        private const string m_bsbName = "MajinBonus";
        /// <summary>
        /// Counts down to the next suffer episode and is re-armed to a random 20 to 40 seconds.
        /// </summary>
        private float m_sufferTimer = 0f;
        private const float MIN_SUFFER_TIME_DELAY = 20f;
        private const float MAX_SUFFER_TIME_DELAY = 40f;
        #endregion

        #region FX and Sounds
        /// <summary>
        /// Handle of the looping charge sound started at breakout, used in PostMajinBreakout to
        /// stop it.
        /// </summary>
        private uint m_currentMajinBreakoutSoundEvent = 0;
        #endregion

        public bool GetMajinModeActive()
        {
            return m_majinModeActive;
        }
        /// <summary>
        /// Reads the static flag, so a breakout on any instance shows here.
        /// </summary>
        public bool GetMajinDebuffsDisabled()
        {
            return s_majinDebuffsDisabled;
        }

        /// <summary>
        /// Clears every static flag so the offer, refusal voices and breakout can happen again;
        /// instance fields such as m_majinModeActive are left unchanged.
        /// </summary>
        public static void ResetStaticValues()
        {
            MainPlugin.DebugLog("MajinHandler::ResetStaticValues() Called");
            s_majinModeActive = false;
            s_majinModeRequested = false;
            s_majinModeLost = false;
            s_refuseVoiceDone_0 = false;
            s_refuseVoiceDone_1 = false;
            s_refuseVoiceDone_2 = false;
            s_majinDebuffsDisabled = false;
        }

        /// <summary>
        /// Base initialisation runs only when a TransformationHandler is on the same object, and
        /// the suffer timer is seeded only on the authority.
        /// </summary>
        public override void Init()
        {
            m_transformationHandler = GetComponent<TransformationHandler>();
            if (m_transformationHandler != null)
            {
                if (IsAuthority())
                {
                    ResetSufferTimer();
                }

                base.Init();
            }
        }

        protected override bool InitUI()
        {
            // Succeeds only if the HUD has a UI_Majin element and that element's Init accepts this
            // handler.
            if (UIManager.Get().FindHUDUIElement("UI_Majin") is UI_Majin ui && ui.Init(this))
            {
                return true;
            }

            return false;
        }

        protected override void InternalUpdate()
        {
            // Non-authority instances never advance timers or activate, so their m_majinModeActive
            // stays false and they draw no overlay.
            if (!IsAuthority())
            {
                return;
            }

            // Debug shortcut that forces the next suffer check at once.
            if (MainPlugin.DEBUG_MODE && Input.GetKeyDown(KeyCode.N))
            {
                m_sufferTimer = 0f;
            }

            if (CanRequestMajinMode())
            {
                // The first frame inside the window only shows the offer text; the key hold starts
                // counting on later frames.
                if (!s_majinModeRequested)
                {
                    s_majinModeRequested = true;
                    MainPlugin.GetPopUpTextHandler().AddNewPopUpText("An evil power tries to control you");
                    MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Hold " + MainPlugin.Config_TransformKey.Value.ToString() + " for " + MIN_TIME_ACCEPT.ToString("n0") + " seconds to accept it");
                }
                else
                {
                    if (!s_majinModeLost)
                    {
                        // Outside the main state the hold timer is frozen rather than reset, but
                        // releasing the key in the main state clears it, so the three seconds must
                        // be held without a break.
                        if (IsInMainState())
                        {
                            if (Input.GetKey(MainPlugin.Config_TransformKey.Value))
                            {
                                m_buttonHeldTimer += Time.deltaTime;
                            }
                            else
                            {
                                m_buttonHeldTimer = 0f;
                            }
                        }
                    }
                }
            }
            else
            {
                // At exactly 32 mastery neither branch runs, so the window neither opens nor
                // closes there. Above 32 without activation, the offer is withdrawn with one
                // message.
                if(CanNoLongerRequestMajinMode())
                {
                    if(!s_majinModeLost)
                    {
                        s_majinModeLost = true;
                        MainPlugin.GetPopUpTextHandler().AddNewPopUpText("The evil power fades away...");
                    }
                }
            }

            #region Buffs
            // The suffer timer ticks only after this instance has activated and before any
            // breakout.
            if (m_majinModeActive && !s_majinDebuffsDisabled)
            {
                m_sufferTimer -= Time.deltaTime;
                // The clamp holds the timer at 0 once it expires, so if CanTriggerSuffer fails,
                // the episode is retried every frame until the character can be stunned and is
                // alive.
                m_sufferTimer = Mathf.Clamp(m_sufferTimer, 0f, MAX_SUFFER_TIME_DELAY);

                if (m_sufferTimer == 0f && CanTriggerSuffer())
                {
                    // Example: at 49 total mastery the next due episode becomes the breakout
                    // instead; at exactly 48 it is still a normal suffer.
                    if (m_transformationHandler.GetTotalMasteryLevels() > MIN_MASTERY_FOR_BREAKOUT)
                    {
                        s_majinDebuffsDisabled = true;

                        MainPlugin.DebugLog("Majin power debuffs disabled!");
                        TriggerMajinBreakout();
                    }
                    else
                    {
                        TriggerSuffer(MAX_FADE_VALUE);
                    }
                }
            }
            #endregion

            // The order matters here: CheckStaticMajinMode may set the static flag this frame, and
            // CheckMajinMode then applies the instance effects on the same frame.
            CheckStaticMajinMode();
            CheckMajinMode();
        }

        /// <summary>
        /// This gate is used both for suffer episodes and for the first activation.
        /// </summary>
        private bool CanTriggerSuffer()
        {
            return CanBeStunned() && GetCharacterBody().healthComponent.alive;
        }

        /// <summary>
        /// Breakout sequence: an 8 second grounded cutscene, 10 seconds of immunity, and a 6.3
        /// second shake with charge FX. PostMajinBreakout runs at 6.3 seconds and its closing
        /// message 1.5 seconds after that.
        /// </summary>
        private void TriggerMajinBreakout()
        {
            GetComponent<NetworkHandler>().PlaySoundNetworked(gameObject, BaseSounds.kicharge_start, 100);
            // The loop is played locally and its handle is kept, unlike the networked one-shots
            // around it, so that it can be stopped later.
            m_currentMajinBreakoutSoundEvent = MainPlugin.PlaySoundEvent(gameObject, BaseSounds.kicharge_loop, 100);
            GetComponent<NetworkHandler>().PlaySoundNetworked(gameObject, VegetaSounds.vgt_majin_reject_FINAL, 100, true);

            TransformationCutsceneState tCutS = new TransformationCutsceneState();
            tCutS.cutsceneTime = 8f;
            tCutS.forceToGround = true;
            GetEntityStateMachine().SetState(tCutS);

            GetComponent<NetworkHandler>().ApplyBuffNetworked(gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, 10f);

            GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), m_majinBreakoutAnimationStateName);
            GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), "UpperIdle", 0f, 1);

            MainPlugin.CreateCameraShake(transform.position, 6.3f, 100f, 0.35f, 180f, 0f);
            MainPlugin.SpawnFX(BaseAssets.EmpoweredKiChargeFX, transform.position, Quaternion.identity, 6.3f);
            Invoke("PostMajinBreakout", 6.3f);
        }

        private void ResetSufferTimer()
        {
            // Unity's float Random.Range includes both ends, giving a delay from 20 to 40 seconds.
            m_sufferTimer = UnityEngine.Random.Range(MIN_SUFFER_TIME_DELAY, MAX_SUFFER_TIME_DELAY);
        }

        /// <summary>
        /// Starts an episode: it re-arms the timer and plays the pain voice. It can also set a 2.1
        /// second cutscene. It sets the overlay fading in toward 0.4 at the given speed and
        /// schedules a refusal voice three seconds later.
        /// </summary>
        private void TriggerSuffer(float fadeInSpeedMult, bool babidiCommand = true)
        {
            ResetSufferTimer();

            MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_majin_pains, 100);

            if(babidiCommand)
            {
                MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_babidi_commands, 100);

                TransformationCutsceneState tCutS = new TransformationCutsceneState();
                tCutS.cutsceneTime = 2.1f;
                tCutS.forceToGround = false;
                GetEntityStateMachine().SetState(tCutS);

                // Grounded characters play the suffer clip on layer 0 and the idle on layer 1;
                // airborne characters swap the two layers.
                GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), (GetCharacterMotor().isGrounded) ? "UpperIdle": "Idle", 0.1f, (GetCharacterMotor().isGrounded) ? 1 : 0);
                GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), m_majinSufferAnimationStateName, 0.1f, (GetCharacterMotor().isGrounded) ? 0 : 1);
            }

            // A small multiplier gives a slow fade: at 0.3 and 60 frames per second, each step
            // closes about 0.5 percent of the gap.
            SetTargetFadeValue(MAX_FADE_VALUE, fadeInSpeedMult);
            Invoke("TryVegetaReject", 3f);
        }

        private void TryVegetaReject()
        {
            #region Vegeta "Don't make me say it again"
            if (!s_refuseVoiceDone_2)
            {
                if (m_transformationHandler.GetTotalMasteryLevels() > Mathf.RoundToInt(Mathf.Lerp(MAX_MASTERY_FOR_MAJIN, MIN_MASTERY_FOR_BREAKOUT, 0.9f)))
                {
                    s_refuseVoiceDone_2 = true;
                    MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_majin_reject_2, 100);
                    return;
                }
            }

            if (!s_refuseVoiceDone_1)
            {
                if (m_transformationHandler.GetTotalMasteryLevels() > Mathf.RoundToInt(Mathf.Lerp(MAX_MASTERY_FOR_MAJIN, MIN_MASTERY_FOR_BREAKOUT, 0.7f)))
                {
                    s_refuseVoiceDone_1 = true;
                    MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_majin_reject_1, 100);
                    return;
                }
            }

            if (!s_refuseVoiceDone_0)
            {
                if (m_transformationHandler.GetTotalMasteryLevels() > Mathf.RoundToInt(Mathf.Lerp(MAX_MASTERY_FOR_MAJIN, MIN_MASTERY_FOR_BREAKOUT, MAX_FADE_VALUE)))
                {
                    s_refuseVoiceDone_0 = true;
                    MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_majin_reject_0, 100);
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Ends the breakout: it stops the looping charge sound by its stored handle, then plays
        /// the explosion FX and a shake, and queues the closing message.
        /// </summary>
        private void PostMajinBreakout()
        {
            GetComponent<NetworkHandler>().PlaySoundNetworked(gameObject, BaseSounds.transformation, 100);
            MainPlugin.StopSoundEvent(ref m_currentMajinBreakoutSoundEvent);
            MainPlugin.SpawnFX(VegetaAssets.BigBangAttackExplosionFX, transform.position, Quaternion.identity, 3f);
            MainPlugin.CreateCameraShake(transform.position, 2.5f, 100f, 0.65f, 180f, 0f, true);

            Invoke("PostMajinBreakoutMessage", 1.5f);
        }

        private void PostMajinBreakoutMessage()
        {
            MainPlugin.GetPopUpTextHandler().AddNewPopUpText("The evil vanishes, but the power remains...");
        }

        private bool CanRequestMajinMode()
        {
            return m_transformationHandler.GetTotalMasteryLevels() > MIN_MASTERY_FOR_MAJIN && m_transformationHandler.GetTotalMasteryLevels() < MAX_MASTERY_FOR_MAJIN;
        }

        /// <summary>
        /// True only above 32 and only while no instance has activated, so an accepted character
        /// never sees the fade-away text.
        /// </summary>
        private bool CanNoLongerRequestMajinMode()
        {
            return m_transformationHandler.GetTotalMasteryLevels() > MAX_MASTERY_FOR_MAJIN && !s_majinModeActive;
        }

        /// <summary>
        /// Copies the static flag into this instance once; nothing here turns it back off, so
        /// OnMajinModeActivated runs a single time per component.
        /// </summary>
        private void CheckMajinMode()
        {
            if(s_majinModeActive && !m_majinModeActive)
            {
                m_majinModeActive = true;
                OnMajinModeActivated();
            }
        }

        /// <summary>
        /// Applies the lasting effects: it shows the mark when the model swap is Vegeta's, adds one
        /// bonus bundle named MajinBonus, and switches the looping aura.
        /// </summary>
        private void OnMajinModeActivated()
        {
            if (GetCharacterModelSwap() is VegetaCharacterModelSwap vegetaModelSwap && vegetaModelSwap)
            {
                vegetaModelSwap.EnableMajinMark(true);
            }

            #region Buffs and debuffs
            // The bundle holds damage and armor built from PercentToMult(50), and move and attack
            // speed built from PercentToMult(20).
            BonusStatBundle majinBSB = new BonusStatBundle(m_bsbName, null, 0f);
            BonusStat majinStat = new BonusStat("damage", 0f, KingUtil.PercentToMult(50f));
            majinBSB.AddBonusStat(ref majinStat);
            majinStat = new BonusStat("armor", 0f, KingUtil.PercentToMult(50f));
            majinBSB.AddBonusStat(ref majinStat);
            majinStat = new BonusStat("moveSpeed", 0f, KingUtil.PercentToMult(MIN_SUFFER_TIME_DELAY));
            majinBSB.AddBonusStat(ref majinStat);
            majinStat = new BonusStat("attackSpeed", 0f, KingUtil.PercentToMult(MIN_SUFFER_TIME_DELAY));
            majinBSB.AddBonusStat(ref majinStat);
            GetComponent<BonusStatHandler>().AddBonusStatBundle(majinBSB);
            #endregion

            #region FX
            GetCharacterModelSwap().ChangeLoopingAura(VegetaAssets.Aura_Majin_FX, ETransformationType.Special);
            #endregion
        }

        /// <summary>
        /// Runs once per static activation. It plays an episode without the command cutscene, then
        /// its own 4 second zooming cutscene with 4 seconds of immunity. The aura burst follows at
        /// 2.6 seconds and the message 2.5 seconds after that.
        /// </summary>
        private void OnMajinFirstActivated()
        {
            // Passing false stops TriggerSuffer from setting its 2.1 second cutscene and
            // animations; this method sets its own below, while still getting the timer reset,
            // fade-in and refusal check.
            TriggerSuffer(0.3f, false);

            MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_babidi_laugh, 100);

            TransformationCutsceneState tCutS = new TransformationCutsceneState();
            tCutS.cutsceneTime = 4f;
            tCutS.forceToGround = false;
            tCutS.lerpingZoomCam = true;
            GetEntityStateMachine().SetState(tCutS);

            GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), m_firstTimeMajinTransformationStateName);
            GetComponent<NetworkHandler>().PlayAnimationNetworked(GetCharacterDirection(), "UpperIdle", 0f, 1);

            GetComponent<NetworkHandler>().ApplyBuffNetworked(gameObject, RoR2.RoR2Content.Buffs.Immune.buffIndex, 4f);

            MainPlugin.CreateCameraShake(transform.position, 3.8f, 100f, 0.25f, 180f, 0f);

            Invoke("OnMajinFirstActivatedTransformed", 2.6f);
        }

        private void OnMajinFirstActivatedTransformed()
        {
            GetComponent<NetworkHandler>().PlaySoundNetworked(gameObject, BaseSounds.transformation, 100);

            GameObject gO = MainPlugin.SpawnFX(VegetaAssets.AuraStart_Majin_FX, transform.position, Quaternion.identity, 3f);
            if (gO)
            {
                // Parenting to the root keeps the burst attached to the character while it moves.
                gO.transform.SetParent(transform.root);
            }

            Invoke("OnMajinFirstActivatedTransformedMessage", 2.5f);
        }

        private void OnMajinFirstActivatedTransformedMessage()
        {
            MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Majin power gained...");
            MainPlugin.GetPopUpTextHandler().AddNewPopUpText("But at a price...");
        }

        private void CheckStaticMajinMode()
        {
            // The hold must exceed three seconds while the character is stunnable, alive and in
            // the main state; the static guard makes this fire once until ResetStaticValues.
            if (CanTriggerSuffer() && IsInMainState() && m_buttonHeldTimer > MIN_TIME_ACCEPT && !s_majinModeActive)
            {
                s_majinModeActive = true;
                OnMajinFirstActivated();
            }
        }

        #region UI
        /// <summary>
        /// The overlay is drawn only on the authority and only while the in-game UI is shown.
        /// </summary>
        private void OnGUI()
        {
            if (!IsAuthority())
            {
                return;
            }

            if (!MainPlugin.ShowInGameUI)
            {
                return;
            }

            UpdateMajinActivationUI();
        }

        private void UpdateMajinActivationUI()
        {
            // Before this instance activates, nothing is drawn and the fade does not advance.
            if (!m_majinModeActive)
            {
                return;
            }

            // Each call moves the alpha by deltaTime times the multiplier, as a fraction of the
            // remaining gap, so it approaches the target without overshooting.
            m_currentAlphaFadeValue = Mathf.Lerp(m_currentAlphaFadeValue, m_targetAlphaFadeValue, Time.deltaTime * m_currentAlphaChangeSpeedMult);

            // Below 0.01 the overlay is skipped entirely.
            if (m_currentAlphaFadeValue > 0.01f)
            {
                Rect fadeRect = new Rect(MainPlugin.GetScreenSizeScaled(new Vector2(0f, 0f)), MainPlugin.GetScreenSizeScaled(new Vector2(1f, 1f)));
                Rect scareRect = new Rect(MainPlugin.GetScreenSizeScaled(new Vector2(0f, 0f)), MainPlugin.GetScreenSizeScaled(new Vector2(1f, 1f)));

                #region GUI Draw
                // Both textures share one alpha; the black layer stretches across the screen while
                // the scare image crops to fill it.
                GUI.DrawTexture(fadeRect, BaseAssets.Black_Background.texture, ScaleMode.StretchToFill, true, 0f, new Color(1f, 1f, 1f, m_currentAlphaFadeValue), 0f, 0f);
                GUI.DrawTexture(scareRect, VegetaAssets.Babidi_Scare.texture, ScaleMode.ScaleAndCrop, true, 0f, new Color(1f, 1f, 1f, m_currentAlphaFadeValue), 0f, 0f);
                #endregion
            }

            // Example: fading in at speed 0.3 toward 0.4, the alpha passes 0.3 after about 4.6
            // seconds, and half a second later the target drops to 0 at speed 2.
            if (m_currentAlphaFadeValue >= 0.3f)
            {
                m_timeSpentBlinded += Time.deltaTime;
                if(m_timeSpentBlinded > 0.5f)
                {
                    // The fade-out can begin before 0.4 is reached, since only 0.3 is required.
                    SetTargetFadeValue(MIN_FADE_VALUE, 2f);
                }
            }
            else
            {
                m_timeSpentBlinded = 0f;
            }
        }

        private void SetTargetFadeValue(float targetValue, float fadeSpeed)
        {
            m_targetAlphaFadeValue = targetValue;
            m_currentAlphaChangeSpeedMult = fadeSpeed;
        }
        #endregion
    }
}
