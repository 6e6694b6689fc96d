/*
 * Starts a run with the registered character after loading its plug-ins, steps three seconds of
 * game time, then prints the survivor's tokens, every slot's skill variants with their Ki cost,
 * and what was shown and heard.
 */
using System;
using System.Linq;
using BepInEx.Bootstrap;
using RoR2;
using UnityEngine;

// The loader's and the game's part: load the plug-ins, show the menus, ready up, start a run.
Chainloader.Start(typeof(EnigmaticThunder.EnigmaticThunderPlugin).Assembly, typeof(NS_KingModUtilities.MainPlugin).Assembly, typeof(NS_Vegeta.VegetaCharacterMainPlugin).Assembly);
RoR2.UI.MainMenu.MainMenuController.Show(Vector3.zero);
SurvivorDef survivor = ContentLists.survivorDefs.First(s => s.bodyPrefab.name == NS_Vegeta.VegetaCharacterRegistration.CharacterPrefabName);
CharacterSelectController select = CharacterSelectController.Show();
select.SelectSurvivor(survivor);
Engine.Tick(0.1f);
select.ReadyUp();
Run.Begin(survivor);
for (int i = 0; i < 30; i++)
{
    Engine.Tick(0.1f);
}

Console.WriteLine("Survivor: " + survivor.bodyPrefab.name + " (" + survivor.displayNameToken + ")");
Console.WriteLine("Outro: " + survivor.outroFlavorToken);
SkillLocator locator = survivor.bodyPrefab.GetComponent<SkillLocator>();
Console.WriteLine("Passive: " + locator.passiveSkill.skillNameToken);
string[] slots = { "Primary", "Secondary", "Utility", "Special", "Ultimate" };
GenericSkill[] skills = survivor.bodyPrefab.GetComponents<GenericSkill>();
// Slot names follow the order of the GenericSkill components, so a sixth one would run past the
// five names; any variant whose skillDef is not a KiSkillDef makes the cast throw.
for (int i = 0; i < skills.Length; i++)
{
    Console.WriteLine(slots[i] + ": " + string.Join(", ", skills[i].skillFamily.variants.Select(v => v.skillDef.skillName + " (" + ((NS_KingModUtilities.KiSkillDef)v.skillDef).kiCost + " Ki)")));
}
// BeginFrame empties Labels at every tick's OnGUI pass, so only the last tick's labels print,
// whereas Posted holds every event posted in this process, as nothing here calls Reset.
Console.WriteLine("On screen: " + string.Join(" | ", GUI.Labels));
Console.WriteLine("Sounds posted: " + string.Join(", ", AkSoundEngine.Posted.Select(p => p.name)));
