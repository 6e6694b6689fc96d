/*
 * Follows the Majin bargain on the run's body from the offer to the breakout. The offer opens once
 * mastery passes a threshold and is accepted by holding F. Acceptance plays a cutscene with stat
 * bonuses, a mark and an aura, then a suffering phase with voice lines and scare images, then the
 * breakout that ends it. Assertions read on-screen text and texture names gathered in Game.Shown
 * and sound events recorded by AkSoundEngine. Several steps clear or reset these first, so later
 * checks see only what follows. The last two tests check when the offer opens and fades, and that
 * the bargain carries to a respawned body but not into a new run.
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
    public class MajinTests
    {
        private const string Offer = "An evil power tries to control you";

        /// <summary>
        /// Looks up the skin 0 mark by name, so it only fits bodies still on the default skin.
        /// </summary>
        private static bool MarkShown(CharacterBody body) => MainPlugin.FindTransformRecursive(body.transform, "Vegeta_Skin0_MAJIN_MARK").gameObject.activeSelf;

        /// <summary>
        /// 23 levels open the offer, which the window test shows 22 do not. A 3.1 s hold goes just
        /// past the 3 seconds the prompt asks for.
        /// </summary>
        private static CharacterBody AcceptBargain()
        {
            CharacterBody body = Game.StartRun();
            Game.GainMastery(body, 23);
            Input.SetKey(KeyCode.F, true);
            Game.Tick(3.1f);
            Input.SetKey(KeyCode.F, false);
            return body;
        }

        [Fact]
        public void AcceptingTheBargainGivesPowerThenSufferingThenBreakout()
        {
            CharacterBody body = AcceptBargain();
            Assert.Contains(Offer, Game.Shown);
            Assert.Contains("Hold F for 3 seconds to accept it", Game.Shown);
            Assert.True(Game.Played(VegetaSounds.vgt_babidi_laugh));
            Assert.Equal("TransformationCutsceneState", Game.StateName(body));
            Assert.True(body.GetComponent<CharacterDirection>().modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Majin_Transform_0"));
            Assert.True(body.HasBuff(RoR2Content.Buffs.Immune.buffIndex));
            // Each expected value is a base stat times the bargain's multiplier: damage 13 x 1.5 =
            // 19.5, armor 20 x 1.5 = 30, move speed 9 x 1.2 = 10.8, attack speed 1.2.
            Assert.Equal((13f * 1.5f, 20f * 1.5f, 9f * 1.2f, 1.2f), (body.damage, body.armor, body.moveSpeed, body.attackSpeed));
            Assert.True(MarkShown(body));
            Assert.Equal("Aura_Majin_FX(Clone)", body.GetComponent<CharacterModelSwapBase>().GetLoopingAura(ETransformationType.Special).name);

            Game.Tick(5.2f);
            Assert.True(Game.Played(BaseSounds.transformation));
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "AuraStart_Majin_FX(Clone)" && t.parent == body.transform);
            Assert.Contains("Majin power gained...", Game.Shown);
            Game.Tick(3f);
            Assert.Contains("But at a price...", Game.Shown);
            Assert.Contains("MajinSymbol", Game.Shown);

            // After the reset, the loop steps one frame at a time until the commands line is
            // posted fresh. The pains line is then checked within that same window.
            AkSoundEngine.Reset();
            while (!Game.Played(VegetaSounds.vgt_babidi_commands))
            {
                Game.Tick(Game.Frame);
            }
            Assert.True(Game.Played(VegetaSounds.vgt_majin_pains));
            Assert.True(body.GetComponent<CharacterDirection>().modelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Majin_Suffer_0"));
            // Clearing Shown before each tick limits the checks to that window: the scare image
            // must appear within 6 s and be gone in the following second.
            Game.Shown.Clear();
            Game.Tick(6f);
            Assert.Contains("Babidi_Scare", Game.Shown);
            Assert.Contains("Black_Background", Game.Shown);
            Game.Shown.Clear();
            Game.Tick(1f);
            Assert.DoesNotContain("Babidi_Scare", Game.Shown);

            // Each refusal line plays once its threshold is passed, then the breakout ends the suffering.
            TransformationHandler mastery = body.GetComponent<TransformationHandler>();
            (uint line, int threshold)[] refusals = { (VegetaSounds.vgt_majin_reject_0, 38), (VegetaSounds.vgt_majin_reject_1, 43), (VegetaSounds.vgt_majin_reject_2, 46), (VegetaSounds.vgt_majin_reject_FINAL, 48) };
            foreach ((uint line, int threshold) in refusals)
            {
                while (!Game.Played(line))
                {
                    Game.Tick(0.5f, 0.5f);
                    // A line may only be heard once total mastery exceeds its threshold. For
                    // example, reject_0 passes the check only above 38 levels. The 0.5 s steps
                    // match the ones GainMastery uses.
                    Assert.True(Game.Played(line) == false || mastery.GetTotalMasteryLevels() > threshold);
                }
            }
            // A single post of reject_0 shows it is not repeated while the later thresholds are
            // waited out.
            Assert.Equal(1, Game.PlayedCount(VegetaSounds.vgt_majin_reject_0));
            Assert.Equal("TransformationCutsceneState", Game.StateName(body));
            Game.Tick(6.4f);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "BigBangAttackExplosionFX(Clone)");
            Assert.Contains(Object.FindObjectsOfType<ShakeEmitter>(), s => s.duration == 2.5f);
            // The breakout must leave no kicharge_loop instance still playing.
            Assert.DoesNotContain(AkSoundEngine.Posted, p => p.eventId == BaseSounds.kicharge_loop && AkSoundEngine.IsPlaying(p.playingId));
            Game.Tick(1.6f);
            Assert.Contains("The evil vanishes, but the power remains...", Game.Shown);
            Assert.Contains("MajinSymbolWhite", Game.Shown);
            AkSoundEngine.Reset();
            // A full minute with no commands line shows the suffering does not return, while
            // damage keeps its 1.5 multiplier.
            Game.Tick(60f);
            Assert.False(Game.Played(VegetaSounds.vgt_babidi_commands));
            Assert.Equal(13f * 1.5f, body.damage, 3);
        }

        [Fact]
        public void OfferOpensAbove22AndFadesAbove32Once()
        {
            CharacterBody body = Game.StartRun();
            Game.GainMastery(body, 22);
            Assert.DoesNotContain(Offer, Game.Shown);
            // 22 + 10 = 32 levels: the offer was absent at 22 and shows here. 10 s without more
            // mastery does not fade it.
            Game.GainMastery(body, 10);
            Assert.Contains(Offer, Game.Shown);
            Game.Tick(10f);
            Assert.DoesNotContain("The evil power fades away...", Game.Shown);
            Game.Shown.Clear();
            // At 35 levels the fade text shows. Adding 5 more shows nothing at all, so the fade
            // happens once.
            Game.GainMastery(body, 3);
            Assert.Contains("The evil power fades away...", Game.Shown);
            Game.Shown.Clear();
            Game.GainMastery(body, 5);
            Assert.Empty(Game.Shown);
        }

        [Fact]
        public void NewBodyKeepsTheBargainAndNewRunClearsIt()
        {
            AcceptBargain();
            Game.Tick(6f);
            AkSoundEngine.Reset();
            // The respawned body gets the damage bonus, mark and aura back, but the laugh does not
            // play again, so the bargain is kept without replaying the offer.
            CharacterBody respawned = Run.instance.SpawnBody(Game.Survivor, Vector3.zero, true);
            Game.Tick(0.1f);
            Assert.Equal(13f * 1.5f, respawned.damage, 3);
            Assert.True(MarkShown(respawned));
            Assert.NotNull(respawned.GetComponent<CharacterModelSwapBase>().GetLoopingAura(ETransformationType.Special));
            Assert.False(Game.Played(VegetaSounds.vgt_babidi_laugh));

            // A new run gives base damage 13 and no mark, and 23 levels open the offer again.
            CharacterBody fresh = Game.StartRun();
            Game.Tick(1f);
            Assert.Equal(13f, fresh.damage, 3);
            Assert.False(MarkShown(fresh));
            Game.GainMastery(fresh, 23);
            Assert.Contains(Offer, Game.Shown);
        }
    }
}
