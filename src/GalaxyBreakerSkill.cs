/*
 * Galaxy Breaker charges for 1.5 s, sets off one blast ahead of the character, and is back to main
 * at 2.3 s.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class GalaxyBreakerSkill : VegetaChargedSkillState
    {
        public static string GetSkillDescription()
        {
            return "Charge, then unleash a wide blast ahead for 2500% damage.";
        }

        protected override float ChargeTime => 1.5f;
        protected override float RecoveryTime => 0.8f;
        protected override GameObject ChargeFX => VegetaAssets.GalaxyBreakerChargeFX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_galaxybreaker_charge };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_galaxybreaker_charge_voices };
        protected override uint[] FireSounds => new[] { VegetaSounds.vgt_galaxybreaker_fire };

        protected override void FireShot(int shotIndex)
        {
            // Centred 15 along the aim with radius 15, the blast reaches from the character out to
            // 30; 25f matches the described 2500%.
            FireBlastShot(VegetaAssets.GalaxyBreakerFX, 15f, 15f, 25f);
        }
    }
}
