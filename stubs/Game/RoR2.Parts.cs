// Stand-in for the game: its skill defs, AI drivers, projectiles, HUD and main menu
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.Skills;
using UnityEngine;

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillName, skillNameToken, skillDescriptionToken, activationStateMachineName = "Body";
        public Sprite icon; public SerializableEntityStateType activationState; public InterruptPriority interruptPriority;
        public bool mustKeyPress;
        /// <summary>
        /// In this stub, readiness only asks whether the skill's state machine can be interrupted,
        /// and OnExecute only swaps the state. The game's skill defs also track stock and cooldown:
        /// they refuse when stock is short and spend stock and restart the cooldown on execute.
        /// </summary>
        public virtual bool IsReady(GenericSkill skill) => skill.stateMachine && skill.stateMachine.CanInterruptState(interruptPriority);
        public virtual void OnExecute(GenericSkill skill) =>
            skill.stateMachine.SetInterruptState((EntityState)Activator.CreateInstance(activationState.stateType), interruptPriority);
    }

    public class SkillFamily : ScriptableObject
    {
        public Variant[] variants = { }; public int defaultVariantIndex;
        public struct Variant { public SkillDef skillDef; }
    }
}

namespace RoR2.CharacterAI
{
    public class BaseAI : MonoBehaviour { }

    public class AISkillDriver : MonoBehaviour
    {
        public enum ButtonPressType { Hold, Abstain, TapContinuous }
        public enum MovementType { Stop, ChaseMoveTarget, StrafeMovetarget, FleeMoveTarget }
        public enum AimType { None, AtMoveTarget, AtCurrentEnemy, AtCurrentLeader, MoveDirection }
        public string customName; public SkillSlot skillSlot; public SkillDef requiredSkill;
        public bool requireSkillReady;
        public float minDistance, maxDistance = float.PositiveInfinity, driverUpdateTimerOverride = -1f;
        public MovementType movementType; public ButtonPressType buttonPressType; public AimType aimType;
    }
}

namespace RoR2.Projectile
{
    public class ProjectileController : MonoBehaviour { public GameObject ghostPrefab, owner; }
    public class ProjectileDamage : MonoBehaviour { public float damage, force; public bool crit; public DamageType damageType; }

    public class ProjectileImpactExplosion : MonoBehaviour
    {
        public float lifetime, blastRadius, blastDamageCoefficient = 1f; public GameObject impactEffect; public bool destroyOnEnemy;
    }

    public class ProjectileManager : MonoBehaviour
    {
        static ProjectileManager _instance;
        public static readonly List<GameObject> Fired = new();
        public static ProjectileManager instance => _instance ? _instance : _instance = new GameObject("ProjectileManager").AddComponent<ProjectileManager>();

        public GameObject FireProjectile(GameObject prefab, Vector3 position, Quaternion rotation, GameObject owner, float damage, float force, bool crit)
        {
            var g = Instantiate(prefab, position, rotation);
            var c = g.GetComponent<ProjectileController>();
            if (c) c.owner = owner;
            var d = g.GetComponent<ProjectileDamage>();
            if (d) (d.damage, d.force, d.crit) = (damage, force, crit);
            Fired.Add(g);
            var e = g.GetComponent<ProjectileImpactExplosion>();
            // When its lifetime runs out, the projectile is simply destroyed in this stub, with no
            // blast. In the game, the impact-explosion component detonates when its lifetime runs
            // out.
            if (e) Destroy(g, e.lifetime);
            return g;
        }
    }
}

namespace RoR2.UI
{
    public class HUD : MonoBehaviour
    {
        public static event Action<HUD> onHudCreated;
        public static HUD instance; public Transform mainContainer;
        internal static void Create()
        {
            instance = new GameObject("HUD").AddComponent<HUD>();
            (instance.mainContainer = new GameObject("MainContainer").transform).SetParent(instance.transform);
            onHudCreated?.Invoke(instance);
        }
    }
}

namespace RoR2.UI.MainMenu
{
    public class MainMenuController : MonoBehaviour
    {
        public static event Action<MainMenuController> onMainMenuShown;
        public static MainMenuController Show(Vector3 origin)
        {
            var m = new GameObject("MainMenu").AddComponent<MainMenuController>();
            m.transform.position = origin;
            onMainMenuShown?.Invoke(m);
            return m;
        }
    }
}
