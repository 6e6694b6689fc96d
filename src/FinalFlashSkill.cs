/*
 * Final Flash charges for 2 s with FX, a sound and a voice, then fires one beam with a fire sound
 * and voice, and is back to main at 3.2 s.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class FinalFlashSkill : VegetaChargedSkillState
    {
        public static float BaseKiCost = 120f;

        public static string GetSkillDescription()
        {
            return "Charge, then fire a Final Flash beam for 4000% damage.";
        }

        protected override float ChargeTime => 2f;
        protected override float RecoveryTime => 1.2f;
        protected override GameObject ChargeFX => VegetaAssets.FinalFlashChargeFX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_finalflash_charge };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_final_flash_voices_start };
        protected override uint[] FireSounds => new[] { VegetaSounds.vgt_finalflash_fire };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_final_flash_voices };

        protected override void FireShot(int shotIndex)
        {
            // The beam has radius 5, and 40f matches the described 4000%; FireBeamShot also passes
            // the 1.2 s RecoveryTime to SpawnFX along with the beam FX.
            FireBeamShot(VegetaAssets.FinalFlashFX, 5f, 40f);
        }
    }
}
