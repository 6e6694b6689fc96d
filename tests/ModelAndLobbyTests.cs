/*
 * Checks a body's visible skin and Majin mark, then the menu and lobby flow. That flow covers the
 * fighter's model placed on the main menu, the select-screen display and voice lines, and death
 * voices that play only for this fighter. Sound checks depend on the reset at the start of the
 * second test, and the final kill uses the body returned by a fresh run.
 */
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using RoR2.UI.MainMenu;
using UnityEngine;
using Xunit;

namespace PlayableVegeta.Tests
{
    [Collection("Game")]
    public class ModelAndLobbyTests
    {
        [Fact]
        public void BodyShowsItsSkinWithTheMajinMarkHidden()
        {
            Game.StartRun();
            CharacterBody body = Run.instance.SpawnBody(Game.Survivor, Vector3.zero, true);
            // After skinIndex changes and a tick, skin 0 is hidden and skin 1 is shown. Skin 1's
            // own mark stays off until EnableMajinMark(true) turns it on.
            body.skinIndex = 1;
            Game.Tick(0.1f);
            Assert.False(MainPlugin.FindTransformRecursive(body.transform, "Vegeta_Skin0").gameObject.activeSelf);
            Assert.True(MainPlugin.FindTransformRecursive(body.transform, "Vegeta_Skin1").gameObject.activeSelf);
            GameObject mark = MainPlugin.FindTransformRecursive(body.transform, "Vegeta_Skin1_MAJIN_MARK").gameObject;
            Assert.False(mark.activeSelf);
            body.GetComponent<VegetaCharacterModelSwap>().EnableMajinMark(true);
            Assert.True(mark.activeSelf);
        }

        [Fact]
        public void MenusShowTheFighterAndItsVoicesPlay()
        {
            AkSoundEngine.Reset();
            MainMenuController.Show(new Vector3(1f, 0f, 0f));
            // The menu model is matched by clone name and exact position. With the menu shown at
            // (1, 0, 0), it must sit at (6, 1.2, 0).
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "vegeta_obj(Clone)" && t.position.Equals(new Vector3(6f, 1.2f, 0f)));

            CharacterSelectController select = CharacterSelectController.Show();
            GameObject display = select.SelectSurvivor(Game.Survivor);
            Engine.Tick(Game.Frame);
            // After one frame, the select display must face a -45 degree yaw.
            Assert.Equal(Quaternion.Euler(0f, -45f, 0f), display.transform.rotation);
            Assert.True(Game.Played(VegetaSounds.vgt_vegeta_select));
            select.ReadyUp();
            Assert.True(Game.Played(VegetaSounds.vgt_readyup_voice));

            // A body renamed "Goku" dies without posting death voices, so the line follows the
            // name token. The run's own body then does post it.
            CharacterBody other = Run.instance.SpawnBody(Game.Survivor, Vector3.zero, true);
            other.baseNameToken = "Goku";
            other.healthComponent.Kill();
            Assert.False(Game.Played(VegetaSounds.vgt_death_voices));
            Game.StartRun().healthComponent.Kill();
            Assert.True(Game.Played(VegetaSounds.vgt_death_voices));
        }
    }
}
