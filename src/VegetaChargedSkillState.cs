/*
 * Subclasses override only properties and FireShot. OnEnter starts the charge, each FixedUpdate
 * fires the shots that are due and later hands back to main, and OnExit ends whatever is still
 * running. m_shotsFired is read by both the firing loop and the exit test.
 */
using NS_KingModUtilities;
using UnityEngine;

namespace NS_Vegeta
{
    /// <summary>
    /// Shared shape of the fighter's skills: charge FX and sounds on enter, then ShotCount shots
    /// ShotInterval apart once ChargeTime has passed, then back to main after RecoveryTime.
    /// </summary>
    public abstract class VegetaChargedSkillState : CharacterModSkillState
    {
        /// <summary>
        /// With the defaults, one shot fires on the first FixedUpdate and the state leaves 0.5 s
        /// later; empty arrays and a loop ID of 0 play nothing.
        /// </summary>
        protected virtual float ChargeTime => 0f;
        protected virtual int ShotCount => 1;
        protected virtual float ShotInterval => 0f;
        protected virtual float RecoveryTime => 0.5f;
        protected virtual GameObject ChargeFX => null;
        protected virtual uint[] ChargeSounds => new uint[0];
        protected virtual uint[] ChargeVoices => new uint[0];
        protected virtual uint ChargeLoopSound => 0;
        protected virtual uint[] FireSounds => new uint[0];
        protected virtual uint[] FireVoices => new uint[0];
        protected virtual uint FireLoopSound => 0;

        private GameObject m_chargeFX;
        /// <summary>
        /// This holds one loop at a time; the charge loop is stopped at the first shot before a
        /// fire loop replaces it.
        /// </summary>
        private uint m_loopSoundID;
        private int m_shotsFired;

        protected abstract void FireShot(int shotIndex);

        public override void OnEnter()
        {
            base.OnEnter();
            PlaySounds(ChargeSounds, ChargeVoices, ChargeLoopSound);
            m_chargeFX = MainPlugin.SpawnFX(ChargeFX, transform.position, transform.rotation);
            if (m_chargeFX)
            {
                m_chargeFX.transform.SetParent(transform);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // This is a while, not an if, so a long step fires every shot now due: with interval
            // 0.15 and fixedAge going from 0.1 to 0.35, the shots due at 0.15 and 0.3 fire
            // together.
            while (m_shotsFired < ShotCount && fixedAge >= ChargeTime + m_shotsFired * ShotInterval)
            {
                // Only the first shot ends the charge and plays the fire sounds, so multi-shot
                // skills hear them once.
                if (m_shotsFired == 0)
                {
                    DestroyChargeFX();
                    MainPlugin.StopSoundEvent(ref m_loopSoundID);
                    PlaySounds(FireSounds, FireVoices, FireLoopSound);
                }
                FireShot(m_shotsFired++);
            }

            // Exit comes RecoveryTime after the last shot, e.g. Big Bang at 1.2 + 0 + 0.5 = 1.7 s;
            // only the authority switches state, while the shots above fire on every instance.
            if (isAuthority && m_shotsFired == ShotCount && fixedAge >= ChargeTime + (ShotCount - 1) * ShotInterval + RecoveryTime)
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            // Loop sounds and the charge FX end with the state, also when it is interrupted.
            MainPlugin.StopSoundEvent(ref m_loopSoundID);
            DestroyChargeFX();
            base.OnExit();
        }

        protected void FireBeamShot(GameObject fireFX, float radius, float damageCoefficient)
        {
            MainPlugin.SpawnFX(fireFX, transform.position, transform.rotation, RecoveryTime);
            // The 200f is the same for every beam; only the radius and damage vary.
            FireBeam(transform.position, GetAimDirection(), radius, 200f, damageCoefficient);
        }

        protected void FireBlastShot(GameObject blastFX, float distanceAhead, float radius, float damageCoefficient, float force = 0f)
        {
            // At the origin aiming along +z, distanceAhead 2 centres the blast at (0, 0, 2); the
            // FX keeps the body's rotation, not the aim.
            Vector3 position = transform.position + GetAimDirection() * distanceAhead;
            MainPlugin.SpawnFX(blastFX, position, transform.rotation, 2f);
            FireBlast(position, radius, damageCoefficient, force);
        }

        private void PlaySounds(uint[] sounds, uint[] voices, uint loopSound)
        {
            foreach (uint sound in sounds)
            {
                GetNetworkHandler().PlaySoundNetworked(gameObject, sound, 100);
            }
            foreach (uint voice in voices)
            {
                GetNetworkHandler().PlaySoundNetworked(gameObject, voice, 100, true);
            }
            if (loopSound != 0)
            {
                m_loopSoundID = MainPlugin.PlaySoundEvent(gameObject, loopSound, 100);
            }
        }

        private void DestroyChargeFX()
        {
            if (m_chargeFX)
            {
                Destroy(m_chargeFX);
            }
        }
    }
}
