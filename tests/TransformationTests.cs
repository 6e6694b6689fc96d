/*
 * Covers forms on the run's body. A tap of F transforms with a yell, the cutscene state, stat
 * bonuses, an aura and swapped eyebrow materials, and a tap of X goes back. A held F does nothing,
 * and mastery gained over time unlocks a higher form. V runs the current form's ultimate only when
 * ki covers its cost.
 */
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using UnityEngine;
using Xunit;

namespace PlayableVegeta.Tests
{
    [Collection("Game")]
    public class TransformationTests
    {
        /// <summary>
        /// A null current transformation reads as "Base Form".
        /// </summary>
        private static string Form(CharacterBody body) => body.GetComponent<TransformationHandler>().GetCurrentTransformation()?.GetName() ?? "Base Form";

        [Fact]
        public void TapTransformsWithVoicesBonusesAndVisualsAndPowerDownReturns()
        {
            CharacterBody body = Game.StartRun();
            CharacterModelSwapBase model = body.GetComponent<CharacterModelSwapBase>();
            Renderer face = body.GetComponentInChildren<Renderer>();
            // Keeps the skin's first material to check that powering down brings back this same
            // instance.
            Material skinEyebrows = face.materials[0];

            Game.Press(KeyCode.F);
            Assert.True(Game.Played(VegetaSounds.vgt_medium_yell));
            Assert.Equal("TransformationCutsceneState", Game.StateName(body));
            Game.Tick(1.6f);
            Assert.Equal("Super Saiyan", Form(body));
            Assert.True(Game.Played(VegetaSounds.vgt_first_ssj));
            // Bonuses add up: damage 13 x 1.6 = 20.8 and armor 20 x 1.35 = 27.
            Assert.Equal(13f * (1f + 0.5f + 0.1f), body.damage, 3);
            Assert.Equal(20f * (1f + 0.25f + 0.1f), body.armor, 3);
            Assert.Equal("TSuperSaiyanAura(Clone)", model.GetLoopingAura(ETransformationType.Main).name);
            // Both face materials become the Super Saiyan eyebrow material during the form.
            Assert.Equal(new[] { "TSuperSaiyanEyebrows", "TSuperSaiyanEyebrows" }, System.Array.ConvertAll(face.materials, m => m.name));

            Game.Press(KeyCode.X);
            Assert.Equal("Base Form", Form(body));
            Assert.Equal(13f, body.damage, 3);
            Assert.Null(model.GetLoopingAura(ETransformationType.Main));
            Assert.Same(skinEyebrows, face.materials[0]);

            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            // Transforming a second time does not replay first_ssj, so that line plays once.
            Assert.Equal(1, Game.PlayedCount(VegetaSounds.vgt_first_ssj));
        }

        [Fact]
        public void HoldingTheKeyIsNoTap()
        {
            CharacterBody body = Game.StartRun();
            // A 2 s hold of F is not a tap: no yell, and the body stays in base form.
            Game.Press(KeyCode.F, 2f);
            Game.Tick(1.6f);
            Assert.Equal("Base Form", Form(body));
            Assert.False(Game.Played(VegetaSounds.vgt_medium_yell));
        }

        [Fact]
        public void MasteryGrowsTwiceAsFastAndUnlocksFormsWithTheModifier()
        {
            CharacterBody body = Game.StartRun();
            TransformationHandler handler = body.GetComponent<TransformationHandler>();
            // At twice the rate, a level takes half of SECONDS_PER_MASTERY_LEVEL. So 2 periods
            // less 1 s gives 4 minus a fraction, which is 3 full levels.
            Game.Tick(2f * TransformationHandler.SECONDS_PER_MASTERY_LEVEL - 1f);
            Assert.Equal(3, handler.GetTotalMasteryLevels());

            // Ascended Super Saiyan unlocks at 4 levels in the toolkit, 4 x 1.25 = 5 for this fighter.
            Game.GainMastery(body, 1);
            Assert.Equal(4, handler.GetTotalMasteryLevels());
            // At 4 levels, a second tap still leaves Super Saiyan. One more level lets the next
            // tap reach Ascended Super Saiyan.
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            Assert.Equal("Super Saiyan", Form(body));

            Game.GainMastery(body, 1);
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            Assert.Equal("Ascended Super Saiyan", Form(body));
            Assert.True(Game.Played(VegetaSounds.vgt_first_assj));
        }

        [Fact]
        public void UltimateKeyRunsTheFormsUltimateWhenKiCoversIt()
        {
            CharacterBody body = Game.StartRun();
            KiHandler ki = body.GetComponent<KiHandler>();
            // In base form V does nothing. In a form with 59 ki it is still refused.
            Game.Press(KeyCode.V);
            Assert.Equal("GenericCharacterMain", Game.StateName(body));

            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            ki.TrySpendKi(ki.GetCurrentKi() - 59f);
            Game.Press(KeyCode.V);
            Assert.Equal("GenericCharacterMain", Game.StateName(body));

            ki.AddKi(100f);
            Game.Press(KeyCode.V);
            // With enough ki, V starts Big Bang and leaves ki between 40 and 41.
            Assert.Equal(nameof(BigBangAttackSkill), Game.StateName(body));
            Assert.InRange(ki.GetCurrentKi(), 40f, 41f);

            Game.Tick(3f);
            // After 5 more levels, body level 3 and extra ki, a further F tap leads to a form
            // whose ultimate is Final Flash.
            Game.GainMastery(body, 5);
            body.level = 3;
            ki.AddKi(200f);
            Game.Press(KeyCode.F);
            Game.Tick(1.6f);
            Game.Press(KeyCode.V);
            Assert.Equal(nameof(FinalFlashSkill), Game.StateName(body));
        }
    }
}
