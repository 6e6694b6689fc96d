/*
 * Exercises single skills on the run's body. These are the Galick Gun's ki payment, charge and
 * beam, the Big Bang projectile exploding when its lifetime ends, the melee and Galaxy Breaker
 * blasts with their positions and damage, and the ki charge's gain in and out of a form. Fired
 * attacks are read from BulletAttack.Fired, BlastAttack.Fired and ProjectileManager.Fired. Effects
 * are found by clone name, and each phase is timed with Game.Tick.
 */
using System.Linq;
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using Xunit;

namespace PlayableVegeta.Tests
{
    [Collection("Game")]
    public class SkillTests
    {
        /// <summary>
        /// True if any live clone of the named prefab exists anywhere in the scene.
        /// </summary>
        private static bool Exists(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name + "(Clone)");

        [Fact]
        public void BeamIsPaidInKiChargedThenFiredAndRefusedWithoutKi()
        {
            CharacterBody body = Game.StartRun();
            KiHandler ki = body.GetComponent<KiHandler>();
            int beams = BulletAttack.Fired.Count;
            // Ki drops to 60 right when the skill executes, before any beam fires, so the cost is
            // paid up front.
            Assert.True(body.skillLocator.special.ExecuteIfReady());
            Assert.Equal(60f, ki.GetCurrentKi(), 1);
            Assert.True(Game.Played(VegetaSounds.vgt_galickgun_charge_voices));
            Assert.True(Exists("GalickGunChargeFX"));
            Game.Tick(1.6f);
            // After 1.6 s exactly one beam has fired at 12 x body damage, and the charge effect is
            // gone.
            Assert.Equal(12f * body.damage, BulletAttack.Fired.Last().damage, 3);
            Assert.Equal(beams + 1, BulletAttack.Fired.Count);
            Assert.True(Game.Played(VegetaSounds.vgt_galickgun_fire));
            Assert.False(Exists("GalickGunChargeFX"));
            Game.Tick(1f);
            Assert.Equal("GenericCharacterMain", Game.StateName(body));

            // With 39 ki left the skill is refused, the state stays main and no ki is taken.
            ki.TrySpendKi(ki.GetCurrentKi() - 39f);
            Assert.False(body.skillLocator.special.ExecuteIfReady());
            Assert.Equal("GenericCharacterMain", Game.StateName(body));
            Assert.Equal(39f, ki.GetCurrentKi(), 1);
        }

        [Fact]
        public void BigBangProjectileShakesSoundsAndExplodesWhenItsLifetimeEnds()
        {
            CharacterBody body = Game.StartRun();
            // F plus 1.6 s enters a form first, since V runs the current form's ultimate. V then
            // starts the Big Bang charge, and 1.3 s later the projectile is out at 30 x damage.
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            Game.Press(KeyCode.V);
            Assert.True(Exists("BigBangAttackChargeFX"));
            Game.Tick(1.3f);
            GameObject projectile = ProjectileManager.Fired.Last();
            Assert.Equal("BigBangAttackProjectile(Clone)", projectile.name);
            Assert.Equal(30f * body.damage, projectile.GetComponent<ProjectileDamage>().damage, 3);
            // Ticking through the projectile's own lifetime destroys it, so Unity's bool check is
            // false. Its destroy component then posts explosion_0, spawns the explosion effect and
            // a shake with the registered 1.1 s duration and 150 radius.
            Game.Tick(projectile.GetComponent<ProjectileImpactExplosion>().lifetime);
            Assert.False(projectile);
            Assert.True(Game.Played(BaseSounds.explosion_0));
            Assert.True(Exists("BigBangAttackExplosionFX"));
            Assert.Contains(Object.FindObjectsOfType<ShakeEmitter>(), s => s.duration == 1.1f && s.radius == 150f);
        }

        [Fact]
        public void BlastsHitAheadOrCloseAndMeleeGainsKi()
        {
            CharacterBody body = Game.StartRun();
            KiHandler ki = body.GetComponent<KiHandler>();
            // After spending 50, the strike leaves ki between 60 and 61. The strike blast is
            // centred 2 units ahead on z with radius 3 and 2.5 x damage.
            ki.TrySpendKi(50f);
            Assert.True(body.skillLocator.primary.ExecuteIfReady());
            Game.Tick(0.3f);
            BlastAttack strike = BlastAttack.Fired.Last();
            Assert.Equal((2f, 3f, 2.5f * body.damage), (strike.position.z, strike.radius, strike.baseDamage));
            Assert.InRange(ki.GetCurrentKi(), 60f, 61f);
            Game.Tick(0.5f);

            // Variant 1 makes the special run Galaxy Breaker. The default is put back in finally
            // so other tests keep the Galick Gun. Its blast lands at z 15 with radius 15 and 25 x
            // damage.
            body.skillLocator.special.skillFamily.defaultVariantIndex = 1;
            try
            {
                ki.AddKi(100f);
                Assert.True(body.skillLocator.special.ExecuteIfReady());
            }
            finally
            {
                body.skillLocator.special.skillFamily.defaultVariantIndex = 0;
            }
            Game.Tick(1.6f);
            BlastAttack galaxyBreaker = BlastAttack.Fired.Last();
            Assert.Equal((15f, 15f, 25f * body.damage), (galaxyBreaker.position.z, galaxyBreaker.radius, galaxyBreaker.baseDamage));
            Assert.True(Exists("GalaxyBreakerFX"));
        }

        [Fact]
        public void KiChargeRaisesKiFasterInAFormAndStopsItsLoop()
        {
            CharacterBody body = Game.StartRun();
            KiHandler ki = body.GetComponent<KiHandler>();
            // Spending 100 first gives the charge room to show its gain. baseGain records the ki
            // reached after a full charge in base form.
            ki.TrySpendKi(100f);
            Assert.True(body.skillLocator.utility.ExecuteIfReady());
            Assert.True(Exists("EmpoweredKiChargeFX"));
            Assert.True(Game.Played(VegetaSounds.vgt_charge_voices));
            Game.Tick(2.1f);
            float baseGain = ki.GetCurrentKi();
            Assert.Equal("GenericCharacterMain", Game.StateName(body));
            // Once the charge ends, no kicharge_loop instance may still be playing.
            Assert.DoesNotContain(AkSoundEngine.Posted, p => p.eventId == BaseSounds.kicharge_loop && AkSoundEngine.IsPlaying(p.playingId));

            // The same charge from empty ki inside a form must give between 1.3 and 1.4 times the
            // base gain.
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            ki.TrySpendKi(ki.GetCurrentKi());
            body.skillLocator.utility.ExecuteIfReady();
            Game.Tick(2.1f);
            Assert.InRange(ki.GetCurrentKi(), baseGain * 1.3f, baseGain * 1.4f);
        }
    }
}
