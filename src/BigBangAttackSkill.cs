/*
 * Big Bang Attack charges for 1.2 s with FX, two charge sounds and a voice, fires one projectile,
 * and returns to main 0.5 s later, the base class's default recovery.
 */
using UnityEngine;

namespace NS_Vegeta
{
    public class BigBangAttackSkill : VegetaChargedSkillState
    {
        public static string SkillName = "Big Bang Attack";

        public static string GetSkillDescription()
        {
            return "Charge, then throw an exploding Ki sphere for 3000% damage.";
        }

        protected override float ChargeTime => 1.2f;
        protected override GameObject ChargeFX => VegetaAssets.BigBangAttackChargeFX;
        protected override uint[] ChargeSounds => new[] { VegetaSounds.vgt_bigbangattack_start, VegetaSounds.vgt_bigbangattack_charge };
        protected override uint[] ChargeVoices => new[] { VegetaSounds.vgt_bigbangattack_voices };
        protected override uint[] FireSounds => new[] { VegetaSounds.vgt_bigbangattack_fire };

        protected override void FireShot(int shotIndex)
        {
            // The 30f passed last matches the 3000% that the description quotes.
            FireProjectile("BigBangAttackProjectile", transform.position, transform.rotation, 30f);
        }
    }
}
