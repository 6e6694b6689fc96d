/*
 * Final Shine Attack charges for 2 s, fires one beam, and recovers for 1.5 s, ending at 3.5 s.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class FinalShineAttackSkill : VegetaChargedSkillState
    {
        public static string GetSkillDescription()
        {
            return "Charge, then fire a Final Shine Attack beam for 4500% damage.";
        }

        protected override float ChargeTime => 2f;
        protected override float RecoveryTime => 1.5f;
        protected override GameObject ChargeFX => VegetaAssets.FinalShineAttackChargeFX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_finalshineattack_charge };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_finalshineattack_charge_voice };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_finalshineattack_fire_voice };
        /// <summary>
        /// This is a fire loop rather than one-shot fire sounds: it starts with the beam, its ID
        /// goes into m_loopSoundID, and only OnExit stops it, so it plays through the whole
        /// recovery.
        /// </summary>
        protected override uint FireLoopSound => VegetaSounds.vgt_finalshineattack_fire_loop;

        protected override void FireShot(int shotIndex)
        {
            FireBeamShot(VegetaAssets.FinalShineAttackFX, 5f, 45f);
        }
    }
}
