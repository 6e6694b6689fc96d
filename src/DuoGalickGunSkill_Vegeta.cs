/*
 * Adds this character's voice lines to the duo Galick Gun state. One plays on entering and a long
 * yell plays on exit, each after the base behaviour has run.
 */
using UnityEngine.Networking;
using RoR2;
using UnityEngine;
using NS_KingModUtilities;
using EntityStates;

namespace NS_Vegeta
{
    public class DuoGalickGunSkill_Vegeta : DuoGalickGunSkill
    {
        public override void OnEnter()
        {
            base.OnEnter();

            MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_galickgun_voices, 100);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void OnExit()
        {
            base.OnExit();

            MainPlugin.PlayVoiceSoundEvent(gameObject, VegetaSounds.vgt_long_yell, 100);
        }
    }
}
