/*
 * Galick Gun charges for 1.5 s with only a voice and no charge sound, then fires one beam with a
 * fire sound and voice, ending at 2.5 s.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class GalickGunSkill : VegetaChargedSkillState
    {
        public static string GetSkillDescription()
        {
            return "Charge, then fire a Galick Gun beam for 1200% damage.";
        }

        protected override float ChargeTime => 1.5f;
        protected override float RecoveryTime => 1f;
        protected override GameObject ChargeFX => VegetaAssets.GalickGunChargeFX;
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_galickgun_charge_voices };
        protected override uint[] FireSounds => new[] { VegetaSounds.vgt_galickgun_fire };
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_galickgun_fire_voices };

        protected override void FireShot(int shotIndex)
        {
            // This beam is thinner than the other beams, at radius 3, and 12f matches the
            // described 1200%.
            FireBeamShot(VegetaAssets.GalickGunFX, 3f, 12f);
        }
    }
}
