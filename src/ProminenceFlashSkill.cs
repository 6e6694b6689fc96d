/*
 * Prominence Flash charges for 1.8 s with only voice lines and no charge or fire sounds, fires one
 * beam, and is back to main at 3 s.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class ProminenceFlashSkill : VegetaChargedSkillState
    {
        public static float BaseKiCost = 150f;

        public static string GetSkillDescription()
        {
            return "Charge, then fire a Prominence Flash beam for 5000% damage.";
        }

        protected override float ChargeTime => 1.8f;
        protected override float RecoveryTime => 1.2f;
        protected override GameObject ChargeFX => VegetaAssets.ProminenceFlashChargeFX;
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_prominenceflash_charge_voice };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_prominenceflash_fire_voice };

        protected override void FireShot(int shotIndex)
        {
            // 50f is the largest beam coefficient among these skills and matches the described
            // 5000%, at radius 5.
            FireBeamShot(VegetaAssets.ProminenceFlashFX, 5f, 50f);
        }
    }
}
