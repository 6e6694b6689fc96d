/*
 * Registers the playable character with a shared character framework. The constructor loads
 * assets, records the character's name data and calls RegisterCharacter with the model prefab and
 * icon. It then builds two projectiles and subscribes transformation, reset, HUD and duo-skill
 * delegates. The protected overrides supply the per-character pieces: extra components, AI skill
 * drivers, skill families, stats, passive text, voices, the menu display and outro text.
 * Transformations come in two lists, a default chosen set added through a delegate filtered by
 * name and a wider set of valid main transformations stored in the name-data entry.
 */
using EnigmaticThunder.Modules;
using NS_KingModUtilities;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_Vegeta
{
    public class VegetaCharacterRegistration : CharacterRegistrationBase
    {
        public static string CharacterName = "Vegeta";
        /// <summary>
        /// Has to equal the asset name of the model prefab in the bundle, because both
        /// RegisterCharacter and the menu display load the prefab by this string.
        /// </summary>
        public static string CharacterAssetPrefabName = "vegeta_obj";
        public static string CharacterPrefabName = "VegetaBody";

        public VegetaCharacterRegistration()
        {
            MainPlugin.DebugLog("VegetaCharacterRegistration Constructed!");

            // Must run first. The RegisterCharacter call below dereferences
            // VegetaAssets.VegetaIcon and VegetaAssets.LocalAssetBundle, which are null until
            // assets are populated.
            VegetaAssets.PopulateAssets();

            CharacterModDataManager.AddCharacterNameData(CharacterName, CharacterAssetPrefabName, CharacterPrefabName);
            // The cached name is what the transformation hook compares against and what the
            // name-data lookup below uses.
            m_cachedCharacterName = CharacterName;

            RegisterCharacter
            (
                CharacterName,
                typeof(VegetaCharacterModelSwap),
                VegetaAssets.VegetaIcon.texture,
                VegetaAssets.LocalAssetBundle.LoadAsset<GameObject>(CharacterAssetPrefabName),
                bodyMinL: 1,
                bodyMinU: 2,
                bodyMaxL: 1,
                bodyMaxU: 2,
                descMaxC: 7
            );

            SetupProjectiles();

            // The delegate is shared by every registered character, so the hook checks the
            // character name before adding anything.
            TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate += SetupDefaultRuntimeTransformationIndexes_Hook;
            SetupValidTransformationIndexes(ref CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName));

            MainPlugin.s_delegate_ResetStaticCharacterValues += MajinHandler.ResetStaticValues;
            UIManager.s_delegate_AddAdditionalHUDUIElements += UI_Majin.AddUIElement_Hook;

            // Duo skills are keyed by a skill string together with this character's name. The same
            // key string links this character's variant to another character's matching
            // registration.
            DuoSkillManager.AddDuoSkillRegistration("DuoFinalKamehamehaSkill", CharacterName, typeof(DuoFinalKamehamehaSkill_Vegeta));
            DuoSkillManager.AddDuoSkillRegistration("DuoGalickGunSkill", CharacterName, typeof(DuoGalickGunSkill_Vegeta));
        }

        protected override void RegisterComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd)
        {
            base.RegisterComponents(mainBody, displayBody, cmd);

            // Only the data component goes on the display body. The transformation, network, Majin
            // and duo handlers are added to the playable body alone.
            mainBody.AddComponent<VegetaTransformationData>();
            displayBody.AddComponent<VegetaTransformationData>();

            mainBody.AddComponent<VegetaTransformationHandler>();
            mainBody.AddComponent<VegetaNetworkHandler>();
            mainBody.AddComponent<MajinHandler>();
            mainBody.AddComponent<VegetaDuoSkillHandler>();
        }

        protected override void SetupAIDrivers(ref GameObject characterMasterGO)
        {
            base.SetupAIDrivers(ref characterMasterGO);

            // The secondary skill is held rather than tapped, and the AI uses it only at 10 units
            // or more.
            ModAISkillDriver secondaryDriver = CreateRangedAISkillDriver(ref characterMasterGO, SkillSlot.Secondary, "Continuous Energy Blast");
            secondaryDriver.minDistance = 10f;
            secondaryDriver.buttonPressType = AISkillDriver.ButtonPressType.Hold;
            secondaryDriver.driverUpdateTimerOverride = 1f;

            CreateKiChargeAISkillDriver(ref characterMasterGO, SkillSlot.Utility, "Empowered Ki Charge");

            // Galick Gun is used within 60 units while the AI strafes around its target. The
            // ki-charge utility driver between these two keeps the base helper's defaults.
            ModAISkillDriver specialGalickGun = CreateRangedAISkillDriver(ref characterMasterGO, SkillSlot.Special, "Galick Gun");
            specialGalickGun.maxDistance = 60f;
            specialGalickGun.movementType = AISkillDriver.MovementType.StrafeMovetarget;
        }

        protected override void RegisterSkills(GameObject characterPrefab, SkillLocator locator)
        {
            // Each slot's skill family already exists on the locator, and the Register_Skill calls
            // below add variants into these families. Secondary and special each get two variants.
            SkillFamily primarySkillFamily = locator.primary.skillFamily;
            SkillFamily secondarySkillFamily = locator.secondary.skillFamily;
            SkillFamily utilitySkillFamily = locator.utility.skillFamily;
            SkillFamily specialSkillFamily = locator.special.skillFamily;

            Register_Skill(primarySkillFamily, typeof(VegetaMeleeStrikeSkill), "Melee Strike", VegetaMeleeStrikeSkill.GetSkillDescription(), BaseAssets.MeleeStrikeSkillIcon, false, 0f);
            // Some calls pass a skill's BaseKiCost constant as the last argument, so that argument
            // carries the skill's ki cost. Other calls use literal values such as 30f or 100f.
            Register_Skill(secondarySkillFamily, typeof(ContinuousEnergyBlastSkill), "Continuous Energy Blast", ContinuousEnergyBlastSkill.GetSkillDescription(), BaseAssets.KiBlastBarrageSkillIcon, false, ContinuousEnergyBlastSkill.BaseKiCost);
            Register_Skill(secondarySkillFamily, typeof(SledgehammerSkill), "Rising Sledgehammer", SledgehammerSkill.GetSkillDescription(), BaseAssets.MeleeSkillIcon, true, 30f);
            Register_Skill(utilitySkillFamily, typeof(VegetaKichargeSkill), "Empowered Ki Charge", VegetaKichargeSkill.GetSkillDescription(), BaseAssets.KiChargeSkillIcon, false, 0f);
            Register_Skill(specialSkillFamily, typeof(GalickGunSkill), "Galick Gun", GalickGunSkill.GetSkillDescription(), VegetaAssets.GalickGunSkillIcon, false, 40f);
            Register_Skill(specialSkillFamily, typeof(GalaxyBreakerSkill), "Galaxy Breaker", GalaxyBreakerSkill.GetSkillDescription(), VegetaAssets.GalaxyBreakerSkillIcon, false, 100f);

            // The extra ultimate family lives on CharacterModSkillsHandler, not on the locator. It
            // is filled only when unique skills are enabled, so with the flag off none of these
            // seven skills is registered.
            if (MainPlugin.ENABLE_UNIQUE_SKILLS)
            {
                CharacterModSkillsHandler cmsh = characterPrefab.GetComponent<CharacterModSkillsHandler>();

                Register_Skill(cmsh.ultimate.skillFamily, typeof(BigBangAttackSkill), BigBangAttackSkill.SkillName, BigBangAttackSkill.GetSkillDescription(), VegetaAssets.BigBangAttackIcon, true, 60f);
                Register_Skill(cmsh.ultimate.skillFamily, typeof(FinalFlashSkill), "Final Flash", FinalFlashSkill.GetSkillDescription(), VegetaAssets.FinalFlashIcon, true, FinalFlashSkill.BaseKiCost);
                Register_Skill(cmsh.ultimate.skillFamily, typeof(FinalExplosionSkill), FinalExplosionSkill.SkillName, FinalExplosionSkill.GetSkillDescription(), VegetaAssets.FinalExplosionIcon, true, 200f);
                Register_Skill(cmsh.ultimate.skillFamily, typeof(ProminenceFlashSkill), "Prominence Flash", ProminenceFlashSkill.GetSkillDescription(), VegetaAssets.ProminenceFlashIcon, true, ProminenceFlashSkill.BaseKiCost);
                Register_Skill(cmsh.ultimate.skillFamily, typeof(NiagraPummelSkill), NiagraPummelSkill.SkillName, NiagraPummelSkill.GetSkillDescription(), VegetaAssets.NiagraPummelIcon, true, NiagraPummelSkill.BaseKiCost);
                // Reuses FinalExplosionIcon, because the bundle has no separate icon for the
                // full-power version.
                Register_Skill(cmsh.ultimate.skillFamily, typeof(FullPowerFinalExplosionSkill), FullPowerFinalExplosionSkill.SkillName, FullPowerFinalExplosionSkill.GetSkillDescription(), VegetaAssets.FinalExplosionIcon, true, 400f);
                Register_Skill(cmsh.ultimate.skillFamily, typeof(FinalShineAttackSkill), "Final Shine Attack", FinalShineAttackSkill.GetSkillDescription(), VegetaAssets.FinalShineAttackSkillIcon, true, 80f);
            }
        }

        protected override void OnCharacterDeath(GameObject characterGO)
        {
            MainPlugin.PlayVoiceSoundEvent(characterGO, VegetaSounds.vgt_death_voices, 100);
        }

        protected override void OnCharacterReadyUp(GameObject sourceGo)
        {
            MainPlugin.PlayVoiceSoundEvent(sourceGo, VegetaSounds.vgt_readyup_voice, 100);
        }

        /// <summary>
        /// Both projectiles start as clones of the game's MageLightningBombProjectile prefab. The
        /// string passed to CreateNewProjectile matches each clone's name.
        /// </summary>
        protected override void SetupProjectiles()
        {
            // YellowKiBlast
            GameObject yellowKiblast_Projectile = Prefabs.InstantiateClone(Resources.Load<GameObject>("prefabs/projectiles/MageLightningBombProjectile"), "YellowKiBlastProjectile");
            // The Yellow Ki Blast pushes targets with force, has no explosion and is not destroyed
            // when it hits an enemy.
            MainPlugin.s_projectileRegistrationManager.InitProjectileImpactData(ref yellowKiblast_Projectile, enableForce: true, forceMagnitude: 0.8f, forceDirZationMultiplier: 1.6f, enableExplosion: false, destroyOnEnemy: false);
            MainPlugin.s_projectileRegistrationManager.CreateNewProjectile("YellowKiBlastProjectile", DamageType.Generic, yellowKiblast_Projectile, VegetaAssets.YellowKiblastGO, VegetaAssets.YellowKiblastExplosion_FX);

            // BigBangAttack
            GameObject bigbangAttack_Projectile = Prefabs.InstantiateClone(Resources.Load<GameObject>("prefabs/projectiles/MageLightningBombProjectile"), "BigBangAttackProjectile");
            // The camera shake, sound and explosion visual are driven by this destroy component.
            // Because of that, the projectile's own impact effect below is given
            // BaseAssets.BlankGO.
            OnProjectileDestroyComponent projDestroyComp = bigbangAttack_Projectile.AddComponent<OnProjectileDestroyComponent>();
            projDestroyComp.cameraShakeOnDestroy = true;
            projDestroyComp.shakeDuration = 1.1f;
            projDestroyComp.shakeRadius = 150f;
            projDestroyComp.shakeAmplitude = 2f;
            projDestroyComp.shakeDecayAmplitude = true;
            projDestroyComp.shakeFrequency = 180f;
            projDestroyComp.SoundIDToPlayOnDestroy = BaseSounds.explosion_0;
            projDestroyComp.ExplosionFX = VegetaAssets.BigBangAttackExplosionFX;
            // Unlike the ki blast, this projectile explodes and is destroyed on enemy contact,
            // with force turned off.
            MainPlugin.s_projectileRegistrationManager.InitProjectileImpactData(ref bigbangAttack_Projectile, enableForce: false, forceMagnitude: 1.25f, forceDirZationMultiplier: 10f, enableExplosion: true, destroyOnEnemy: true);
            MainPlugin.s_projectileRegistrationManager.CreateNewProjectile("BigBangAttackProjectile", DamageType.Generic, bigbangAttack_Projectile, VegetaAssets.BigBangAttackProjectileGO, BaseAssets.BlankGO);
        }

        protected override void RegisterPassiveSkillInfo(SkillLocator locator)
        {
            // The text is built once from the configured transform and power-down keys. If a key
            // binding changes later, this description keeps showing the old key.
            locator.passiveSkill.skillDescriptionToken = "All skills have no cooldowns; A " + MainPlugin.ColorText("Ki", "#03bcff") + " resource is used instead!." +
            "\nPerform a " + MainPlugin.ColorText("Main Transformation", "#FF5400") + " by tapping " + MainPlugin.ColorText(MainPlugin.Config_TransformKey.Value.ToString(), "#03f4fc") + " (View Transformations Tab for more info)." +
            "\n" + MainPlugin.ColorText("Power down", "#FF5400") + " by tapping " + MainPlugin.ColorText(MainPlugin.Config_PowerDownKey.Value.ToString(), "#03f4fc") + "." +
            "\n" + MainPlugin.ColorText("Fly", "#FF5400") + " by holding " + MainPlugin.ColorText("Jump", "#03f4fc") + ".";
            locator.passiveSkill.skillNameToken = "Saiyan Blood";
            locator.passiveSkill.icon = BaseAssets.TransformationSkillIcon;
        }

        /// <summary>
        /// Runs for every character that raises the delegate, and it acts only when the name
        /// matches this registration's cached name. It adds the default chosen forms in the order
        /// listed, from Base Form through Super Saiyan Blue Evolved, and then Kaioken None.
        /// </summary>
        private void SetupDefaultRuntimeTransformationIndexes_Hook(string characterName)
        {
            if (m_cachedCharacterName == characterName)
            {
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Base Form"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Super Saiyan"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Ascended Super Saiyan"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Super Saiyan 2"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Super Saiyan God"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue Evolved"));
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(TransformationBank.FindLoadedTransformationIndex("Kaioken None"));
            }
        }

        /// <summary>
        /// This set is wider than the defaults in the hook above. It adds Super Saiyan 3, 4, God 3,
        /// Blue 3 and Blue Evolved 3, and it leaves out Base Form and Kaioken None. For example,
        /// Super Saiyan appears in both lists, while Super Saiyan 4 is valid but not chosen by
        /// default.
        /// </summary>
        protected override void SetupValidTransformationIndexes(ref CharacterModData cmd)
        {
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Ascended Super Saiyan"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan 2"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan 3"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan God"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue Evolved"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan God 3"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue 3"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan 4"));
            cmd.ValidMainTransformationsIndexes.Add(TransformationBank.FindLoadedTransformationIndex("Super Saiyan Blue Evolved 3"));
        }

        /// <summary>
        /// Level fields add on top of the base value with each level. With the game's usual
        /// per-level scaling, level 5 gives 160 + 4 × 25 = 260 max health before items.
        /// </summary>
        protected override void RegisterStats(CharacterBody characterBody)
        {
            characterBody.baseJumpPower = 20f;
            characterBody.baseJumpCount = 2;
            characterBody.baseMaxHealth = 160f;
            characterBody.levelMaxHealth = 25f;
            characterBody.baseRegen = 2f;
            characterBody.levelRegen = 0.3f;
            characterBody.baseArmor = 20f;
            characterBody.baseDamage = 13f;
            characterBody.levelDamage = 2f;
            characterBody.baseMoveSpeed = 9f;
        }

        protected override void CallSpawnCharacterMenuDisplay()
        {
            // Loads the model prefab from the bundle again by name and places it at a fixed offset
            // for the character-select display.
            SpawnCharacterMenuDisplay(VegetaAssets.LocalAssetBundle.LoadAsset<GameObject>(CharacterAssetPrefabName), new Vector3(5f, 1.2f, 0f));
        }

        protected override string CreateOutroText()
        {
            return "And so he left, desperate and stronger.";
        }
    }
}
