/*
 * A 0.2 s wind-up with one random swing voice, then one close blast and a Ki refill, back to main
 * at 0.5 s.
 */
using NS_KingModUtilities;

namespace NS_Vegeta
{
    /// <summary>
    /// A quick close strike that refills some Ki on every hit.
    /// </summary>
    public class VegetaMeleeStrikeSkill : VegetaChargedSkillState
    {
        private const float KI_GAIN = 10f;

        private static readonly uint[] s_swingVoices = { VegetaSounds.vgt_primary_swing_voices_0, VegetaSounds.vgt_primary_swing_voices_1, VegetaSounds.vgt_primary_swing_voices_2 };

        public static string GetSkillDescription()
        {
            return "Strike a close enemy for 250% damage, gaining " + KI_GAIN.ToString("n0") + " " + MainPlugin.ColorText("Ki", "#03bcff") + ".";
        }

        protected override float ChargeTime => 0.2f;
        protected override float RecoveryTime => 0.3f;
        /// <summary>
        /// The property rolls a new voice on each read, but the base reads it once in OnEnter, so
        /// each swing plays one of the three at random.
        /// </summary>
        protected override uint[] ChargeVoices => new[] { s_swingVoices[UnityEngine.Random.Range(0, s_swingVoices.Length)] };

        protected override void FireShot(int shotIndex)
        {
            FireBlastShot(null, 2f, 3f, 2.5f);
            GetKiHandler().AddKi(KI_GAIN);
        }
    }
}
