/*
 * Adds two charge effects to the duo Final Kamehameha state for this character. Once the state has
 * run past 2.1 seconds, Update spawns them, then on every frame pins one to each hand bone, and
 * OnExit destroys them.
 */
using UnityEngine.Networking;
using RoR2;
using UnityEngine;
using NS_KingModUtilities;
using EntityStates;

namespace NS_Vegeta
{
    public class DuoFinalKamehamehaSkill_Vegeta : DuoFinalKamehamehaSkill
    {
        private bool spawnedChargeFX = false;

        private GameObject m_chargeFX_0 = null;
        private GameObject m_chargeFX_1 = null;

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void Update()
        {
            base.Update();

            // The flag makes the spawn happen only once, even though this check runs every frame.
            if (!spawnedChargeFX && fixedAge > 2.1f)
            {
                spawnedChargeFX = true;
                SpawnChargeFX();
            }

            // Both effects must exist before either is moved, so if one has been destroyed the
            // other stops following its hand.
            if (m_chargeFX_0 != null && m_chargeFX_1 != null)
            {
                m_chargeFX_0.transform.position = GetLeftHandBonePosition();
                m_chargeFX_1.transform.position = GetRightHandBonePosition();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            DestroyChargeFX();
        }

        private void SpawnChargeFX()
        {
            // Both are spawned at the origin and are moved to the hands by Update on the same
            // frame.
            m_chargeFX_0 = MainPlugin.SpawnFX(VegetaAssets.FinalFlashChargeFX, Vector3.zero, Quaternion.identity);
            m_chargeFX_1 = MainPlugin.SpawnFX(VegetaAssets.FinalFlashChargeFX, Vector3.zero, Quaternion.identity);
        }

        private void DestroyChargeFX()
        {
            if (m_chargeFX_0 != null)
                Destroy(m_chargeFX_0);

            if (m_chargeFX_1 != null)
                Destroy(m_chargeFX_1);
        }
    }
}
