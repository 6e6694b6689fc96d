/*
 * Niagra Pummel has a 0.5 s lead-in, then lands eight close blasts 0.15 s apart.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class NiagraPummelSkill : VegetaChargedSkillState
    {
        public static string SkillName = "Niagra Pummel";
        public static float BaseKiCost = 100f;

        public static string GetSkillDescription()
        {
            return "Rush a close enemy with 8 blows, each for 400% damage.";
        }

        protected override float ChargeTime => 0.5f;
        /// <summary>
        /// Blows fall at 0.5, 0.65 and on to 1.55 s (0.5 + 7 × 0.15), and the default 0.5 s
        /// recovery ends the state at 2.05 s.
        /// </summary>
        protected override int ShotCount => 8;
        protected override float ShotInterval => 0.15f;
        protected override GameObject ChargeFX => VegetaAssets.NiagraPummelStart_FX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_niagrapummel_start };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_niagrapummel_start_voices };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_niagrapummel_attack_voice };

        protected override void FireShot(int shotIndex)
        {
            // Each blow is centred 2 ahead along the aim with radius 3, and 4f matches the 400%
            // per blow.
            FireBlastShot(VegetaAssets.NiagraPummelHand_FX, 2f, 3f, 4f);
        }
    }
}
