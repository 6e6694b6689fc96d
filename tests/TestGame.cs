/*
 * Shared harness for every test class. PluginsFixture loads the three plug-ins once. The "Game"
 * collection hands that fixture to each class, and with parallelization off only one test runs at
 * a time against the shared engine. Game wraps run start, frame stepping, key input, mastery gain
 * and sound and state lookups. Tests begin with StartRun and advance time only through Tick or
 * Press, since Tick is what fills Shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using NS_KingModUtilities;
using NS_Vegeta;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlayableVegeta.Tests
{
    // Loads the three plug-ins once for the whole run, as the loader does at game start.
    public class PluginsFixture
    {
        public static readonly Assembly EnigmaticThunder = typeof(EnigmaticThunder.EnigmaticThunderPlugin).Assembly;
        public static readonly Assembly Toolkit = typeof(MainPlugin).Assembly;
        public static readonly Assembly Plugin = typeof(VegetaCharacterMainPlugin).Assembly;

        public PluginsFixture()
        {
            // Starts the loader with the EnigmaticThunder, toolkit and plug-in assemblies.
            Chainloader.Start(EnigmaticThunder, Toolkit, Plugin);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<PluginsFixture> { }

    public static class Game
    {
        public const float Frame = 0.02f;

        /// <summary>
        /// Looks the survivor up by body prefab name on each access, taking the first match.
        /// </summary>
        public static SurvivorDef Survivor => ContentLists.survivorDefs.First(s => s.bodyPrefab.name == VegetaCharacterRegistration.CharacterPrefabName);

        // Texts and textures on screen in any frame since the run started.
        public static readonly HashSet<string> Shown = new HashSet<string>();

        public static CharacterBody StartRun()
        {
            // Clearing recorded sounds and Shown before Run.Begin keeps each run's checks free of
            // earlier tests. One frame is ticked so the first body exists to return.
            AkSoundEngine.Reset();
            Shown.Clear();
            Run.Begin(Survivor);
            Tick(Frame);
            return Run.instance.bodies[0];
        }

        public static void Tick(float seconds, float step = Frame)
        {
            // The frame count is seconds / step rounded, for example 1.6 / 0.02 = 80 frames and
            // 0.5 / 0.5 = 1. A span under half a step runs no frame. Labels and drawn texture
            // names are gathered after every frame.
            for (int i = 0; i < Mathf.RoundToInt(seconds / step); i++)
            {
                Engine.Tick(step);
                Shown.UnionWith(GUI.Labels.Concat(GUI.Drawn.Select(d => d.texture.name)));
            }
        }

        public static void Press(KeyCode key, float holdSeconds = Frame)
        {
            // The key is held for holdSeconds and released with one more frame so the release is
            // seen. The default one-frame hold is what the tests treat as a tap.
            Input.SetKey(key, true);
            Tick(holdSeconds);
            Input.SetKey(key, false);
            Tick(Frame);
        }

        // Time in base form builds mastery, 15 s a level for this fighter.
        public static void GainMastery(CharacterBody body, int levels)
        {
            TransformationHandler handler = body.GetComponent<TransformationHandler>();
            // The target counts from the current level. Ticking in 0.5 s steps until it is reached
            // can overshoot by up to one step of time.
            int target = handler.GetTotalMasteryLevels() + levels;
            while (handler.GetTotalMasteryLevels() < target)
            {
                Tick(0.5f, 0.5f);
            }
        }

        public static bool Played(uint eventId) => AkSoundEngine.Posted.Any(p => p.eventId == eventId);

        public static int PlayedCount(uint eventId) => AkSoundEngine.Posted.Count(p => p.eventId == eventId);

        /// <summary>
        /// Returns the type name of the current state on the body's "Body" state machine.
        /// </summary>
        public static string StateName(CharacterBody body) => EntityStateMachine.FindByCustomName(body.gameObject, "Body").state.GetType().Name;
    }
}
