// Replacement for the EnigmaticThunder toolkit
using BepInEx;
using RoR2;
using UnityEngine;

namespace EnigmaticThunder
{
    [BepInPlugin("com.EnigmaDev.EnigmaticThunder", "EnigmaticThunder", "1.0.0")]
    public class EnigmaticThunderPlugin : BaseUnityPlugin { }
}

namespace EnigmaticThunder.Modules
{
    public static class Prefabs
    {
        public static GameObject InstantiateClone(GameObject g, string name)
        {
            bool active = g.activeSelf;
            g.SetActive(false);
            var c = Object.Instantiate(g);
            g.SetActive(active);
            Engine.MakePrefab(c);
            c.SetActive(active);
            c.name = name;
            return c;
        }
    }

    public static class Bodies { public static void Add(GameObject body) => ContentLists.bodyPrefabs.Add(body); }
    public static class Masters { public static void Add(GameObject master) => ContentLists.masterPrefabs.Add(master); }
    public static class Survivors { public static void Add(SurvivorDef survivor) => ContentLists.survivorDefs.Add(survivor); }
    public static class Projectiles { public static void Add(GameObject projectile) => ContentLists.projectilePrefabs.Add(projectile); }
}
