/*
 * Fires six yellow Ki blasts with no charge, one every 0.15 s from the first FixedUpdate, so shots
 * go out from 0 to 0.75 s and the state ends at 0.95 s.
 */
namespace NS_Vegeta
{
    /// <summary>
    /// A burst of yellow Ki blasts fired one after another.
    /// </summary>
    public class ContinuousEnergyBlastSkill : VegetaChargedSkillState
    {
        public static float BaseKiCost = 10f;

        public static string GetSkillDescription()
        {
            return "Fire 6 Ki blasts in quick succession, each for 120% damage.";
        }

        protected override int ShotCount => 6;
        protected override float ShotInterval => 0.15f;
        protected override float RecoveryTime => 0.2f;
        protected override uint[] FireVoices => new[] { VegetaSounds.vgt_continuous_ki_blast_voice };

        protected override void FireShot(int shotIndex)
        {
            NS_KingModUtilities.MainPlugin.SpawnFX(VegetaAssets.YellowKiBlastFireFX, transform.position, transform.rotation, 0.5f);
            // Each shot also spawns its own fire FX, and 1.2f matches the 120% per blast in the
            // description.
            FireProjectile("YellowKiBlastProjectile", transform.position, transform.rotation, 1.2f);
        }
    }
}
