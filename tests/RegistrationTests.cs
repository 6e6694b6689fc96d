/*
 * Checks what the plug-in registers once loaded. That includes the survivor's portrait, outro
 * text, health and skill families, the ultimate family with its ki costs, the AI skill drivers,
 * and the projectiles with their effects. It also covers the valid and default forms, every asset
 * field and every sound event. One test rebuilds the registration with unique skills off. It then
 * restores the config and three static delegates, since every class in the collection shares them.
 * The last test runs the loader without the EnigmaticThunder assembly and expects the plug-in to
 * be skipped with a log line.
 */
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using Xunit;

namespace PlayableVegeta.Tests
{
    [Collection("Game")]
    public class RegistrationTests
    {
        /// <summary>
        /// Lists skill names in variant order, so the array comparisons below check order as well
        /// as membership.
        /// </summary>
        private static string[] Skills(SkillFamily family) => family.variants.Select(v => v.skillDef.skillName).ToArray();

        [Fact]
        public void LoaderRegistersTheFighterWithStatsSkillsAndPassive()
        {
            SurvivorDef survivor = Game.Survivor;
            CharacterBody prefabBody = survivor.bodyPrefab.GetComponent<CharacterBody>();
            Assert.Equal("VegetaIcon", prefabBody.portraitIcon.name);
            Assert.Equal("And so he left, desperate and stronger.", survivor.outroFlavorToken);
            Assert.NotNull(survivor.displayPrefab.GetComponent<VegetaCharacterModelSwap>());

            CharacterBody body = Game.StartRun();
            // Setting level 5 and recalculating checks the level-scaled max health of 260.
            body.level = 5;
            body.RecalculateStats();
            Assert.Equal(260f, body.maxHealth, 3);

            SkillLocator locator = survivor.bodyPrefab.GetComponent<SkillLocator>();
            Assert.Equal(new[] { "Melee Strike" }, Skills(locator.primary.skillFamily));
            Assert.Equal(new[] { "Continuous Energy Blast", "Rising Sledgehammer" }, Skills(locator.secondary.skillFamily));
            Assert.Equal(new[] { "Empowered Ki Charge" }, Skills(locator.utility.skillFamily));
            Assert.Equal(new[] { "Galick Gun", "Galaxy Breaker" }, Skills(locator.special.skillFamily));
            // Variant 1 of the secondary family is the sledgehammer. The tuple checks its
            // description, icon, key-press rule, ki cost of 30 and activation state in one
            // assertion.
            KiSkillDef sledgehammer = (KiSkillDef)locator.secondary.skillFamily.variants[1].skillDef;
            Assert.Equal((SledgehammerSkill.GetSkillDescription(), BaseAssets.MeleeSkillIcon, true, 30f, typeof(SledgehammerSkill)),
                (sledgehammer.skillDescriptionToken, sledgehammer.icon, sledgehammer.mustKeyPress, sledgehammer.kiCost, sledgehammer.activationState.stateType));
            KiSkillDef blast = (KiSkillDef)locator.secondary.skillFamily.variants[0].skillDef;
            // The continuous blast takes its cost from the skill's own constant and can be held
            // rather than needing a fresh press.
            Assert.Equal((ContinuousEnergyBlastSkill.BaseKiCost, false), (blast.kiCost, blast.mustKeyPress));

            SkillFamily ultimates = survivor.bodyPrefab.GetComponent<CharacterModSkillsHandler>().ultimate.skillFamily;
            Assert.Equal(new[] { "Big Bang Attack", "Final Flash", "Final Explosion", "Prominence Flash", "Niagra Pummel", "Full Power Final Explosion", "Final Shine Attack" }, Skills(ultimates));
            // Costs line up with the names above. Some are literals and others come from each
            // skill's BaseKiCost.
            Assert.Equal(new[] { 60f, FinalFlashSkill.BaseKiCost, 200f, ProminenceFlashSkill.BaseKiCost, NiagraPummelSkill.BaseKiCost, 400f, 80f }, ultimates.variants.Select(v => ((KiSkillDef)v.skillDef).kiCost));
            Assert.Equal("FinalShineAttackSkillIcon", ultimates.variants[6].skillDef.icon.name);

            Assert.Equal("Saiyan Blood", locator.passiveSkill.skillNameToken);
            // Both the F and X hints must appear in the passive's text, wrapped in the same color
            // helper.
            Assert.Contains("tapping " + MainPlugin.ColorText("F", "#03f4fc"), locator.passiveSkill.skillDescriptionToken);
            Assert.Contains("tapping " + MainPlugin.ColorText("X", "#03f4fc"), locator.passiveSkill.skillDescriptionToken);
        }

        [Fact]
        public void UltimatesAreLeftOutWhenUniqueSkillsAreOff()
        {
            // These delegates are saved before the constructor runs. They are put back in finally
            // together with the config value, so later tests keep what the fixture's load set up.
            var reset = MainPlugin.s_delegate_ResetStaticCharacterValues;
            var forms = TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate;
            var hud = UIManager.s_delegate_AddAdditionalHUDUIElements;
            MainPlugin.Config_EnableUniqueSkills.Value = false;
            try
            {
                new VegetaCharacterRegistration();
                // The last survivor entry is read as the one just registered. With unique skills
                // off, its body prefab has no CharacterModSkillsHandler and so no ultimate family.
                Assert.Null(ContentLists.survivorDefs.Last().bodyPrefab.GetComponent<CharacterModSkillsHandler>());
            }
            finally
            {
                MainPlugin.Config_EnableUniqueSkills.Value = true;
                (MainPlugin.s_delegate_ResetStaticCharacterValues, TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate, UIManager.s_delegate_AddAdditionalHUDUIElements) = (reset, forms, hud);
            }
        }

        [Fact]
        public void AIDriversFollowRegistrationOrderAndBindTheirSkills()
        {
            // Picks the master whose bodyPrefab is the fighter's body prefab. Its last three
            // drivers must follow the registration order and each require the skill it is named
            // after.
            GameObject master = ContentLists.masterPrefabs.First(m => m.GetComponent<CharacterMaster>().bodyPrefab == Game.Survivor.bodyPrefab);
            AISkillDriver[] drivers = master.GetComponents<AISkillDriver>();
            Assert.Equal(new[] { "Continuous Energy Blast", "Empowered Ki Charge", "Galick Gun" }, drivers.Skip(drivers.Length - 3).Select(d => d.customName));
            Assert.All(drivers.Skip(drivers.Length - 3), d => Assert.Equal(d.customName, d.requiredSkill.skillName));
            ModAISkillDriver blast = (ModAISkillDriver)drivers[drivers.Length - 3];
            // The blast driver holds its button, keeps at least 10 units away, overrides the
            // driver update timer to 1 s and uses the secondary slot.
            Assert.Equal((10f, AISkillDriver.ButtonPressType.Hold, 1f, SkillSlot.Secondary), (blast.minDistance, blast.buttonPressType, blast.driverUpdateTimerOverride, blast.skillSlot));
            ModAISkillDriver galick = (ModAISkillDriver)drivers[drivers.Length - 1];
            Assert.Equal((60f, AISkillDriver.MovementType.StrafeMovetarget), (galick.maxDistance, galick.movementType));
            ModAISkillDriver kiCharge = (ModAISkillDriver)drivers[drivers.Length - 2];
            KiHandler ki = Game.StartRun().GetComponent<KiHandler>();
            // The ki-charge driver is not usable with the ki a fresh body starts with. It becomes
            // usable once all ki is spent.
            Assert.False(kiCharge.IsUsableWithKi(ki));
            ki.TrySpendKi(ki.GetCurrentKi());
            Assert.True(kiCharge.IsUsableWithKi(ki));
        }

        [Fact]
        public void ProjectilesCarryTheirGhostsImpactsAndDestroyEffects()
        {
            // The ki blast is not destroyed on enemy and pushes with force 0.8. The big bang is
            // destroyed on enemy with zero force and a blank impact effect, so its shake, sound
            // and explosion come from OnProjectileDestroyComponent.
            GameObject kiBlast = MainPlugin.s_projectileRegistrationManager.GetProjectile("YellowKiBlastProjectile");
            Assert.Same(VegetaAssets.YellowKiblastGO, kiBlast.GetComponent<ProjectileController>().ghostPrefab);
            Assert.Same(VegetaAssets.YellowKiblastExplosion_FX, kiBlast.GetComponent<ProjectileImpactExplosion>().impactEffect);
            Assert.False(kiBlast.GetComponent<ProjectileImpactExplosion>().destroyOnEnemy);
            Assert.Equal(0.8f, kiBlast.GetComponent<ProjectileDamage>().force);

            GameObject bigBang = MainPlugin.s_projectileRegistrationManager.GetProjectile("BigBangAttackProjectile");
            Assert.Same(VegetaAssets.BigBangAttackProjectileGO, bigBang.GetComponent<ProjectileController>().ghostPrefab);
            Assert.Same(BaseAssets.BlankGO, bigBang.GetComponent<ProjectileImpactExplosion>().impactEffect);
            Assert.True(bigBang.GetComponent<ProjectileImpactExplosion>().destroyOnEnemy);
            Assert.Equal(0f, bigBang.GetComponent<ProjectileDamage>().force);
            OnProjectileDestroyComponent onDestroy = bigBang.GetComponent<OnProjectileDestroyComponent>();
            Assert.Equal((true, 1.1f, 150f, 2f, true, 180f, BaseSounds.explosion_0, VegetaAssets.BigBangAttackExplosionFX),
                (onDestroy.cameraShakeOnDestroy, onDestroy.shakeDuration, onDestroy.shakeRadius, onDestroy.shakeAmplitude, onDestroy.shakeDecayAmplitude, onDestroy.shakeFrequency, onDestroy.SoundIDToPlayOnDestroy, onDestroy.ExplosionFX));
            // The big bang prefab must also be in the content list of projectile prefabs.
            Assert.Contains(bigBang, ContentLists.projectilePrefabs);
        }

        [Fact]
        public void ValidAndDefaultFormsAreFound()
        {
            var valid = CharacterModDataManager.GetCharacterNameData(VegetaCharacterRegistration.CharacterName).ValidMainTransformationsIndexes;
            // Eleven valid main-form indexes, none of them -1.
            Assert.Equal(11, valid.Count);
            Assert.DoesNotContain(-1, valid);

            // Clearing the chosen indexes first isolates the delegate's effect. Another
            // character's name adds nothing, while this fighter's name adds 8 indexes, none -1.
            TransformationBank.s_chosenRuntimeIndexes.Clear();
            TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate("Goku");
            Assert.Empty(TransformationBank.s_chosenRuntimeIndexes);
            TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate(VegetaCharacterRegistration.CharacterName);
            Assert.Equal(8, TransformationBank.s_chosenRuntimeIndexes.Count);
            Assert.DoesNotContain(-1, TransformationBank.s_chosenRuntimeIndexes);
        }

        [Fact]
        public void EveryAssetLoadsAndEverySoundIsInTheBank()
        {
            foreach (FieldInfo field in typeof(VegetaAssets).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The cast to UnityEngine.Object uses Unity's bool conversion, so a null or
                // destroyed asset fails with the field name as the message.
                Assert.True((Object)field.GetValue(null), field.Name);
            }
            GameObject listener = new GameObject("Listener");
            foreach (FieldInfo field in typeof(VegetaSounds).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // PostEvent returns 0 for an id the bank lacks, as the final check with an unknown
                // id shows. A nonzero result for each field means each sound id is in the bank.
                Assert.NotEqual(0u, AkSoundEngine.PostEvent((uint)field.GetValue(null), listener));
            }
            Assert.Equal(0u, AkSoundEngine.PostEvent(12345u, listener));
        }

        [Fact]
        public void PluginIsSkippedWithoutEnigmaticThunder()
        {
            // Starting only the toolkit and the plug-in loads nothing, and the loader logs that it
            // skipped the plug-in.
            Assert.Empty(Chainloader.Start(PluginsFixture.Toolkit, PluginsFixture.Plugin));
            Assert.Contains(BepInEx.Logging.Logger.Logs, l => l.Contains("Skipping [VegetaMod 1.3.0]"));
        }
    }
}
