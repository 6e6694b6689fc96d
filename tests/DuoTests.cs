/*
 * Drives the duo-skill handshake between two bodies of the same survivor in one run. One body asks
 * for the duo skill and the other answers with a G press. The test then follows both bodies'
 * "Body" state machines, the charge effects they spawn, the beams they fire and the voice lines
 * they post over simulated time. The second test registers a partner skill under a name token
 * before the run starts, so which duo state each body enters depends on that registration and on
 * the partner's baseNameToken.
 */
using System.Linq;
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using UnityEngine;
using Xunit;

namespace PlayableVegeta.Tests
{
    [Collection("Game")]
    public class DuoTests
    {
        /// <summary>
        /// Counts live charge-effect clones by name across the whole scene, so effects from both
        /// bodies are counted together.
        /// </summary>
        private static int ChargeFX() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "FinalFlashChargeFX(Clone)");

        [Fact]
        public void SecondRequestStartsTheSharedDuoSkillOnBoth()
        {
            CharacterBody first = Game.StartRun();
            CharacterBody second = Run.instance.SpawnBody(Game.Survivor, new Vector3(1f, 0f, 0f), false);
            Game.Press(KeyCode.G);
            Assert.True(Game.Played(VegetaSounds.vgt_request_voices));
            // Waiting past REQUEST_TIME lets the first body's own request lapse. The second body's
            // request then leaves it in its main state until the next G press answers it.
            Game.Tick(DuoSkillHandler.REQUEST_TIME + 0.1f);
            second.GetComponent<DuoSkillHandler>().RequestDuoSkill();
            Assert.Equal("GenericCharacterMain", Game.StateName(second));

            Game.Press(KeyCode.G);
            Assert.Equal(nameof(DuoFinalKamehamehaSkill_Vegeta), Game.StateName(first));
            Assert.Equal(nameof(DuoFinalKamehamehaSkill_Vegeta), Game.StateName(second));
            Transform leftHand = MainPlugin.FindTransformRecursive(first.transform, "LeftHand");
            leftHand.position = new Vector3(1f, 2f, 3f);
            Game.Tick(2.2f);
            // Four clones means two per body. The next line checks that one of them sits exactly
            // at the moved left hand, so that effect follows its hand.
            Assert.Equal(4, ChargeFX());
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "FinalFlashChargeFX(Clone)" && t.position.Equals(leftHand.position));
            int beams = BulletAttack.Fired.Count;
            Game.Tick(1.8f);
            // Each of the two bodies fires one beam in these 1.8 s, so the count rises by exactly
            // two.
            Assert.Equal(beams + 2, BulletAttack.Fired.Count);
            Game.Tick(1f);
            Assert.Equal("GenericCharacterMain", Game.StateName(first));
            Assert.Equal(0, ChargeFX());

            second.GetComponent<DuoSkillHandler>().RequestDuoSkill();
            Game.Press(KeyCode.G);
            Game.Tick(2.2f);
            // Forcing the first body back to main mid-charge removes its two effects while the
            // second body keeps its own two, so each body cleans up only what it spawned.
            EntityStateMachine.FindByCustomName(first.gameObject, "Body").SetNextStateToMain();
            Assert.Equal(2, ChargeFX());
        }

        [Fact]
        public void PartnerSharingOnlyGalickGunStartsIt()
        {
            DuoSkillManager.AddDuoSkillRegistration("DuoGalickGunSkill", "Nappa", typeof(DuoGalickGunSkill));
            CharacterBody vegeta = Game.StartRun();
            CharacterBody partner = Run.instance.SpawnBody(Game.Survivor, new Vector3(1f, 0f, 0f), false);
            partner.baseNameToken = "Nappa";
            Game.Tick(0.1f);
            partner.GetComponent<DuoSkillHandler>().RequestDuoSkill();
            Game.Press(KeyCode.G);
            Assert.Equal(nameof(DuoGalickGunSkill_Vegeta), Game.StateName(vegeta));
            Assert.Equal(nameof(DuoGalickGunSkill), Game.StateName(partner));
            Assert.True(Game.Played(VegetaSounds.vgt_galickgun_voices));
            Game.Tick(4.1f);
            Assert.True(Game.Played(VegetaSounds.vgt_long_yell));
        }
    }
}
