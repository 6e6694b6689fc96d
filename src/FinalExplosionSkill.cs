/*
 * Final Explosion charges for 2.5 s, sets off one blast centred on the character, then recovers
 * for 1 s, so the state returns to main 3.5 s after it begins.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class FinalExplosionSkill : VegetaChargedSkillState
    {
        public static string SkillName = "Final Explosion";

        public static string GetSkillDescription()
        {
            return "Charge, then explode around yourself for 6000% damage.";
        }

        /// <summary>
        /// These three are virtual so that a subclass can swap the explosion FX, radius and damage
        /// without changing the timing or sounds; SkillName and GetSkillDescription are static and
        /// can only be hidden with new.
        /// </summary>
        protected virtual GameObject ExplodeFX => VegetaAssets.FinalExplosionExplodeFX;
        protected virtual float Radius => 30f;
        protected virtual float DamageCoefficient => 60f;

        protected override float ChargeTime => 2.5f;
        protected override float RecoveryTime => 1f;
        protected override GameObject ChargeFX => VegetaAssets.FinalExplosionChargeFX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_finalexplosion_charge };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_finalexplosion_speech };
        protected override uint[] FireSounds => new[] { VegetaSounds.vgt_finalexplosion_explode };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_finalexplosion_scream };

        protected override void FireShot(int shotIndex)
        {
            FireBlastShot(ExplodeFX, 0f, Radius, DamageCoefficient);
        }
    }
}
