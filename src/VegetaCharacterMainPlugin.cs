/*
 * Plugin entry point: when the plugin wakes it builds the character registration, and the two hard
 * BepInDependency entries keep this plugin from loading without both framework plugins.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EnigmaticThunder;

namespace NS_Vegeta
{
    [BepInDependency("com.EnigmaDev.EnigmaticThunder", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.Talnetix.KingModUtilities", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(MOD_UID, MOD_NAME, "1.3.0")]
    public class VegetaCharacterMainPlugin : BaseUnityPlugin
    {
        public const string MOD_NAME = "VegetaMod";
        public const string MOD_UID = "com.Talnetix.VegetaMod";

        private VegetaCharacterRegistration m_characterRegistration;

        void Awake()
        {
            // All of the character's setup happens inside this constructor. The field only keeps
            // that object referenced.
            m_characterRegistration = new VegetaCharacterRegistration();
        }
    }
}
