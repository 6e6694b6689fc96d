/*
 * Loads the character's resources at startup. PopulateAssets opens an asset bundle from a resource
 * name, registers a sound bank, then copies named sprites, a material and prefabs out of that
 * bundle into public static fields. Those fields are global state that the registration code and
 * skills read, so PopulateAssets has to finish before anything reads them. Until then every field
 * holds null. Each field is loaded under a string identical to its own name, so renaming either
 * the field or the bundle asset means changing both.
 */
using BepInEx;
using EnigmaticThunder;
using EnigmaticThunder.Modules;
using NS_KingModUtilities;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_Vegeta
{
    /// <summary>
    /// Has no instance state. The loader methods write straight into these fields, so other classes
    /// read VegetaAssets.X directly and never pass the assets around.
    /// </summary>
    public static class VegetaAssets
    {
        // Base Asset Handling
        public static AssetBundle LocalAssetBundle;

        /// <summary>
        /// Sprites used for skill slots and other UI. VegetaIcon's texture is handed to
        /// RegisterCharacter, and FinalExplosionIcon is reused by two different ultimate skills in
        /// registration.
        /// </summary>
        public static Sprite MajinSymbol;
        public static Sprite MajinSymbolWhite;
        public static Sprite Babidi_Scare;
        public static Sprite VegetaIcon;
        public static Sprite BigBangAttackIcon;
        public static Sprite FinalExplosionIcon;
        public static Sprite FinalFlashIcon;
        public static Sprite FinalShineAttackSkillIcon;
        public static Sprite GalaxyBreakerSkillIcon;
        public static Sprite GalickGunSkillIcon;
        public static Sprite NiagraPummelIcon;
        public static Sprite ProminenceFlashIcon;
        public static Sprite Rising_Sledgehammer_Icon;

        public static Material MajinMaterial;

        /// <summary>
        /// vegeta_obj is the character model prefab. Registration reads this prefab by calling
        /// LoadAsset on the bundle with the same name rather than through this field, so both
        /// routes depend on the bundle containing an asset named vegeta_obj.
        /// </summary>
        public static GameObject vegeta_obj;
        public static GameObject AuraStart_Majin_FX;
        public static GameObject Aura_Majin_FX;
        /// <summary>
        /// Effect prefabs. BigBangAttackExplosionFX is attached to the Big Bang projectile's
        /// destroy component, and YellowKiblastExplosion_FX is the Yellow Ki Blast projectile's
        /// impact effect.
        /// </summary>
        public static GameObject BigBangAttackChargeFX;
        public static GameObject BigBangAttackExplosionFX;
        public static GameObject FinalExplosionChargeFX;
        public static GameObject FinalExplosionExplodeFX;
        public static GameObject FinalFlashChargeFX;
        public static GameObject FinalFlashFX;
        public static GameObject FinalShineAttackChargeFX;
        public static GameObject FinalShineAttackFX;
        public static GameObject FullPowerFinalExplosionChargeFX;
        public static GameObject FullPowerFinalExplosionExplodeFX;
        public static GameObject GalaxyBreakerChargeFX;
        public static GameObject GalaxyBreakerFX;
        public static GameObject GalickGunChargeFX;
        public static GameObject GalickGunFX;
        public static GameObject NiagraPummelHand_FX;
        public static GameObject NiagraPummelStart_FX;
        public static GameObject ProminenceFlashChargeFX;
        public static GameObject ProminenceFlashFX;
        public static GameObject SuperGalickGunChargeFX;
        public static GameObject SuperGalickGunFX;
        public static GameObject YellowKiblastExplosion_FX;
        public static GameObject YellowKiBlastFireFX;

        /// <summary>
        /// BigBangAttackProjectileGO and YellowKiblastGO are the visual prefabs passed to
        /// CreateNewProjectile for the two projectiles built in registration.
        /// </summary>
        public static GameObject BigBangAttackProjectileGO;
        public static GameObject CustomHairHolder;
        public static GameObject MajinSymbol_Projector;
        public static GameObject MajinUIGO;
        public static GameObject YellowKiblastGO;

        // Load Assets and Populate Static Variables
        public static void PopulateAssets()
        {
            MainPlugin.DebugLog("VegetaAssets::PopulateAssets() Started!");

            // LocalAssetBundle is assigned through ref here. This must happen before
            // LoadAllAssetsFromAssetBundle, because every LoadAsset call there reads the bundle
            // from that field.
            AssetLoader.LoadAssetBundle("PlayableVegeta.vegeta_assetbundle", ref LocalAssetBundle);
            // The sound bank is loaded from its own resource and not from the asset bundle, so
            // sound events can play even though no field stores it.
            AssetLoader.LoadSoundBank("PlayableVegeta.vegeta_soundbank.bnk");

            LoadAllAssetsFromAssetBundle();

            MainPlugin.DebugLog("VegetaAssets::PopulateAssets() Complete!");
        }

        /// <summary>
        /// Fills each static field through ref, using the asset name that matches the field. Each
        /// call touches only its own field, so the calls can be reordered freely, but a field left
        /// out here stays null for the whole session.
        /// </summary>
        private static void LoadAllAssetsFromAssetBundle()
        {
            AssetLoader.LoadAsset(ref MajinSymbol, "MajinSymbol", LocalAssetBundle);
            AssetLoader.LoadAsset(ref MajinSymbolWhite, "MajinSymbolWhite", LocalAssetBundle);
            AssetLoader.LoadAsset(ref Babidi_Scare, "Babidi_Scare", LocalAssetBundle);

            AssetLoader.LoadAsset(ref VegetaIcon, "VegetaIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref BigBangAttackIcon, "BigBangAttackIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalExplosionIcon, "FinalExplosionIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalFlashIcon, "FinalFlashIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalShineAttackSkillIcon, "FinalShineAttackSkillIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalaxyBreakerSkillIcon, "GalaxyBreakerSkillIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalickGunSkillIcon, "GalickGunSkillIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref NiagraPummelIcon, "NiagraPummelIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref ProminenceFlashIcon, "ProminenceFlashIcon", LocalAssetBundle);
            AssetLoader.LoadAsset(ref Rising_Sledgehammer_Icon, "Rising_Sledgehammer_Icon", LocalAssetBundle);

            // The one material in the bundle. It is kept separately because its field is typed
            // Material, not Sprite or GameObject.
            AssetLoader.LoadAsset(ref MajinMaterial, "MajinMaterial", LocalAssetBundle);

            AssetLoader.LoadAsset(ref vegeta_obj, "vegeta_obj", LocalAssetBundle);
            AssetLoader.LoadAsset(ref AuraStart_Majin_FX, "AuraStart_Majin_FX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref Aura_Majin_FX, "Aura_Majin_FX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref BigBangAttackChargeFX, "BigBangAttackChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref BigBangAttackExplosionFX, "BigBangAttackExplosionFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalExplosionChargeFX, "FinalExplosionChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalExplosionExplodeFX, "FinalExplosionExplodeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalFlashChargeFX, "FinalFlashChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalFlashFX, "FinalFlashFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalShineAttackChargeFX, "FinalShineAttackChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FinalShineAttackFX, "FinalShineAttackFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FullPowerFinalExplosionChargeFX, "FullPowerFinalExplosionChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref FullPowerFinalExplosionExplodeFX, "FullPowerFinalExplosionExplodeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalaxyBreakerChargeFX, "GalaxyBreakerChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalaxyBreakerFX, "GalaxyBreakerFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalickGunChargeFX, "GalickGunChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref GalickGunFX, "GalickGunFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref NiagraPummelHand_FX, "NiagraPummelHand_FX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref NiagraPummelStart_FX, "NiagraPummelStart_FX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref ProminenceFlashChargeFX, "ProminenceFlashChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref ProminenceFlashFX, "ProminenceFlashFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref SuperGalickGunChargeFX, "SuperGalickGunChargeFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref SuperGalickGunFX, "SuperGalickGunFX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref YellowKiblastExplosion_FX, "YellowKiblastExplosion_FX", LocalAssetBundle);
            AssetLoader.LoadAsset(ref YellowKiBlastFireFX, "YellowKiBlastFireFX", LocalAssetBundle);
            // These last prefabs are not effects. They are a projectile visual, a hair holder, a
            // projector, a UI object and a ki-blast visual that other code attaches or spawns.
            AssetLoader.LoadAsset(ref BigBangAttackProjectileGO, "BigBangAttackProjectileGO", LocalAssetBundle);
            AssetLoader.LoadAsset(ref CustomHairHolder, "CustomHairHolder", LocalAssetBundle);
            AssetLoader.LoadAsset(ref MajinSymbol_Projector, "MajinSymbol_Projector", LocalAssetBundle);
            AssetLoader.LoadAsset(ref MajinUIGO, "MajinUIGO", LocalAssetBundle);
            AssetLoader.LoadAsset(ref YellowKiblastGO, "YellowKiblastGO", LocalAssetBundle);
        }
    }
}
