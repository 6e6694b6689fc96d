/*
 * Ki charging: for the first 2 s each FixedUpdate adds 25 × step × (1 + the current form's
 * m_chargeMultMod, or 0 without a form). The shot at 2 s is empty and, with no recovery, the
 * authority returns to main on that same step.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
    /// <summary>
    /// Ki rises while the charge runs; a form's m_chargeMultMod makes it rise faster.
    /// </summary>
    public class VegetaKichargeSkill : VegetaChargedSkillState
    {
        private const float KI_PER_SECOND = 25f;

        public static string GetSkillDescription()
        {
            return "Charge your " + MainPlugin.ColorText("Ki", "#03bcff") + " for 2 seconds, faster in stronger forms.";
        }

        protected override float ChargeTime => 2f;
        protected override float RecoveryTime => 0f;
        protected override GameObject ChargeFX => BaseAssets.EmpoweredKiChargeFX;
        protected override uint[] ChargeSounds => new[] { BaseSounds.kicharge_start };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_charge_voices };
        protected override uint ChargeLoopSound => BaseSounds.kicharge_loop;

        public override void FixedUpdate()
        {
            if (fixedAge < ChargeTime)
            {
                MainTransformationState form = GetComponent<TransformationHandler>().GetCurrentTransformation();
                // For example, with 0.02 s steps and no form this adds 0.5 Ki per step and 50 over
                // the charge; a mod of 0.5 makes it 0.75 per step and 75 in all.
                GetKiHandler().AddKi(KI_PER_SECOND * Time.fixedDeltaTime * (1f + (form != null ? form.m_chargeMultMod : 0f)));
            }
            base.FixedUpdate();
        }

        protected override void FireShot(int shotIndex)
        {
        }
    }
}
