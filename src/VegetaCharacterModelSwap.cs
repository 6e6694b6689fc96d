/*
 * Supplies this character's prefab and skin details to the shared model-swap base. Start sets two
 * skins and initialises the model from the registered name. Each skin's mark child is found and
 * hidden when its parts load, and EnableMajinMark toggles it later.
 */
using UnityEngine;
using NS_KingModUtilities;

namespace NS_Vegeta
{
    public class VegetaCharacterModelSwap : CharacterModelSwapBase
    {
        protected Transform m_currentMajinMark = null;

        private const string MAJIN_MARK_NAME = "MAJIN_MARK";

        protected override GameObject GetCharacterAssetPrefab()
        {
            return VegetaAssets.LocalAssetBundle.LoadAsset<GameObject>(VegetaCharacterRegistration.CharacterAssetPrefabName);
        }

        private void Start()
        {
            m_skinCount = 2;
            
            InitCharacterModel(CharacterModDataManager.GetCharacterNameData(VegetaCharacterRegistration.CharacterName));
        }

        protected override void SetEyebrowMaterial(Material newMat)
        {
            if (m_faceRenderer)
            {
                // The first two face material slots both receive the eyebrow material, so the face
                // renderer needs at least two slots.
                Material[] materials = m_faceRenderer.materials;
                materials[0] = newMat;
                materials[1] = newMat;
                m_faceRenderer.SetMaterials(materials, materials.Length);
            }
        }

        protected override void OnDisplayModelEnter()
        {
            base.OnDisplayModelEnter();
            // Turns the display model 45 degrees about the vertical axis before the selection
            // voice plays.
            transform.rotation *= Quaternion.Euler(0f, -45f, 0f);
            MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_vegeta_select, 100);
        }

        protected override void InitAdditionalParts(Transform currentSkinTransform)
        {
#pragma warning disable Publicizer001
            // Looks for a descendant named after the skin transform plus _MAJIN_MARK; if there is
            // none, the mark stays null and EnableMajinMark does nothing.
            m_currentMajinMark = MainPlugin.FindTransformRecursive(currentSkinTransform, GetSkinTransformName() + "_" + MAJIN_MARK_NAME);
#pragma warning restore Publicizer001
            EnableMajinMark(false);
        }

        public void EnableMajinMark(bool enable)
        {
            if (m_currentMajinMark != null)
            {
                m_currentMajinMark.gameObject.SetActive(enable);
            }
        }
    }
}
