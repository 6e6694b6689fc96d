using UnityEngine;

namespace NS_Vegeta
{
    /// <summary>
    /// The same explosion with a longer charge, a wider radius and twice the damage.
    /// </summary>
    public class FullPowerFinalExplosionSkill : FinalExplosionSkill
    {
        public static new string SkillName = "Full Power Final Explosion";

        public static new string GetSkillDescription()
        {
            return "Charge at full power, then explode around yourself for 12000% damage.";
        }

        protected override GameObject ExplodeFX => VegetaAssets.FullPowerFinalExplosionExplodeFX;
        protected override float Radius => 50f;
        protected override float DamageCoefficient => 120f;
        protected override float ChargeTime => 3f;
        protected override GameObject ChargeFX => VegetaAssets.FullPowerFinalExplosionChargeFX;
    }
}
