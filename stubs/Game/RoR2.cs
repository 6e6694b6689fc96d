// Stand-in for the game: its bodies, skill slots, attacks, content and moments
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2.Skills;
using RoR2.UI;
using UnityEngine;

namespace RoR2;

public enum BuffIndex { None = -1 }
public enum SkillSlot { None = -1, Primary, Secondary, Utility, Special }
[Flags] public enum DamageType { Generic, NonLethal, BypassArmor }

public class BuffDef : ScriptableObject { public BuffIndex buffIndex; }

public static class RoR2Content
{
    public static class Buffs { public static BuffDef Immune = new() { name = "Immune", buffIndex = 0 }; }
}

public class CharacterBody : MonoBehaviour
{
    public static event Action<CharacterBody> onRecalculateStats;
    public float baseMaxHealth, levelMaxHealth, baseRegen, levelRegen, baseMoveSpeed, levelMoveSpeed, baseAcceleration, baseJumpPower, levelJumpPower,
        baseDamage, levelDamage, baseAttackSpeed = 1f, levelAttackSpeed, baseCrit, levelCrit, baseArmor, levelArmor;
    public int baseJumpCount = 1, skinIndex;
    public float level = 1f, maxHealth, regen, moveSpeed, attackSpeed, damage, armor, crit;
    public bool hasEffectiveAuthority;
    public Texture portraitIcon; public string baseNameToken; public GameObject master;
    public HealthComponent healthComponent; public SkillLocator skillLocator;
    public CharacterMotor characterMotor; public CharacterDirection characterDirection;
    readonly Dictionary<BuffIndex, float> buffEnds = new();

    void Awake()
    {
        (skillLocator, characterMotor, characterDirection) = (GetComponent<SkillLocator>(), GetComponent<CharacterMotor>(), GetComponent<CharacterDirection>());
        if (healthComponent = GetComponent<HealthComponent>()) healthComponent.body = this;
    }

    void Start() => RecalculateStats();

    /// <summary>
    /// Stats in this stub are only base plus per-level growth on a few fields. The game's
    /// RecalculateStats also folds in items, buffs and many more stats, so values differ there.
    /// </summary>
    public void RecalculateStats()
    {
        var l = level - 1f;
        maxHealth = baseMaxHealth + levelMaxHealth * l;
        regen = baseRegen + levelRegen * l;
        moveSpeed = baseMoveSpeed + levelMoveSpeed * l;
        attackSpeed = baseAttackSpeed + levelAttackSpeed * l;
        damage = baseDamage + levelDamage * l;
        armor = baseArmor + levelArmor * l;
        crit = baseCrit + levelCrit * l;
        onRecalculateStats?.Invoke(this);
    }

    public void AddTimedBuff(BuffIndex buffType, float duration) => buffEnds[buffType] = Math.Max(buffEnds.TryGetValue(buffType, out var t) ? t : 0f, Time.time + duration);
    public bool HasBuff(BuffIndex buffType) => buffEnds.TryGetValue(buffType, out var t) && t > Time.time;
}

public class HealthComponent : MonoBehaviour
{
    public bool alive = true;
    public CharacterBody body;
    public void Kill()
    {
        if (!alive) return;
        alive = false;
        GlobalEventManager.Died(new() { victimBody = body ? body : GetComponent<CharacterBody>(), victim = this });
    }
}

public class DamageReport { public CharacterBody victimBody; public HealthComponent victim; }

public class GlobalEventManager : MonoBehaviour
{
    public static event Action<DamageReport> onCharacterDeathGlobal;
    internal static void Died(DamageReport r) => onCharacterDeathGlobal?.Invoke(r);
}

public class CharacterMotor : MonoBehaviour { public bool isGrounded = true; }
public class CharacterDirection : MonoBehaviour { public Vector3 forward = Vector3.forward; public Animator modelAnimator; }
public class CharacterMaster : MonoBehaviour { public GameObject bodyPrefab; }

public class SkillLocator : MonoBehaviour
{
    public GenericSkill primary, secondary, utility, special;
    public PassiveSkill passiveSkill;
    public struct PassiveSkill { public bool enabled; public string skillNameToken, skillDescriptionToken; public Sprite icon; }
}

public class GenericSkill : MonoBehaviour
{
    public SkillFamily skillFamily;
    public string skillName;
    [NonSerialized] EntityStateMachine machine;
    /// <summary>
    /// This stub always gives the family's default variant. The game's GenericSkill tracks its own
    /// current skill def, which can change or be overridden at runtime.
    /// </summary>
    public SkillDef skillDef => skillFamily && skillFamily.variants.Length > 0 ? skillFamily.variants[skillFamily.defaultVariantIndex].skillDef : null;
    /// <summary>
    /// This stub always takes the machine named Body and ignores the skill def's
    /// activationStateMachineName, which the game uses to pick the machine.
    /// </summary>
    public EntityStateMachine stateMachine => machine ? machine : machine = EntityStateMachine.FindByCustomName(gameObject, "Body") ?? GetComponent<EntityStateMachine>();
    public CharacterBody characterBody => GetComponent<CharacterBody>();
    public bool ExecuteIfReady()
    {
        var d = skillDef;
        if (!d || !d.IsReady(this)) return false;
        d.OnExecute(this);
        return true;
    }
}

public class EntityStateMachine : MonoBehaviour
{
    public string customName;
    [NonSerialized] public EntityState state;
    public SerializableEntityStateType mainStateType, initialStateType;

    void Start() { if (state == null) SetState(Make(initialStateType.stateType ?? Main)); }
    void FixedUpdate() => state?.FixedUpdate();
    void Update() => state?.Update();

    Type Main => mainStateType.stateType ?? typeof(GenericCharacterMain);
    static EntityState Make(Type t) => (EntityState)Activator.CreateInstance(t);
    public void SetState(EntityState newState)
    {
        state?.OnExit();
        (state = newState).outer = this;
        newState.OnEnter();
    }
    /// <summary>
    /// In this stub, both this and SetInterruptState switch state at once. In the game, they queue
    /// the new state, which takes over on the machine's next fixed update.
    /// </summary>
    public void SetNextStateToMain() => SetState(Make(Main));
    public bool CanInterruptState(InterruptPriority p) => state == null || state.GetMinimumInterruptPriority() <= p;
    public bool SetInterruptState(EntityState newState, InterruptPriority p)
    {
        if (!CanInterruptState(p)) return false;
        SetState(newState);
        return true;
    }
    public static EntityStateMachine FindByCustomName(GameObject go, string customName) => go.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);
}

public class SurvivorDef : ScriptableObject
{
    public GameObject bodyPrefab, displayPrefab;
    public string displayNameToken, descriptionToken, outroFlavorToken, cachedName;
}

public class BlastAttack
{
    public static readonly List<BlastAttack> Fired = new();
    public GameObject attacker; public Vector3 position;
    public float radius, baseDamage, baseForce;
    /// <summary>
    /// This stub only records the attack in Fired. The game's BlastAttack.Fire finds and damages
    /// targets within the radius, and BulletAttack.Fire does likewise along its aim.
    /// </summary>
    public void Fire() => Fired.Add(this);
}

public class BulletAttack
{
    public static readonly List<BulletAttack> Fired = new();
    public GameObject owner, hitEffectPrefab;
    public Vector3 origin, aimVector; public float radius, maxDistance = 200f, damage;
    public uint bulletCount = 1;
    public void Fire() => Fired.Add(this);
}

public struct Wave { public float amplitude, frequency, cycleOffset; }

public class ShakeEmitter : MonoBehaviour { public float duration, radius; public bool amplitudeTimeDecay = true, shakeOnStart = true; public Wave wave; }

public static class ContentLists
{
    public static readonly List<GameObject> bodyPrefabs = new(), masterPrefabs = new(), projectilePrefabs = new();
    public static readonly List<SurvivorDef> survivorDefs = new();
}

public class CharacterSelectController : MonoBehaviour
{
    public static event Action<SurvivorDef, GameObject> onReadyUp;
    public SurvivorDef selectedSurvivor; public GameObject currentDisplay;
    public static CharacterSelectController Show() => new GameObject("CharacterSelect").AddComponent<CharacterSelectController>();
    public GameObject SelectSurvivor(SurvivorDef survivor)
    {
        Destroy(currentDisplay);
        selectedSurvivor = survivor;
        return currentDisplay = survivor.displayPrefab ? Instantiate(survivor.displayPrefab) : null;
    }
    public void ReadyUp() => onReadyUp?.Invoke(selectedSurvivor, currentDisplay);
}

public class Run : MonoBehaviour
{
    public static Run instance;
    public static event Action<Run> onRunStartGlobal;
    public SurvivorDef survivorDef;
    public readonly List<CharacterBody> bodies = new();

    public static Run Begin(SurvivorDef survivor)
    {
        if (instance)
        {
            instance.bodies.ForEach(b => Destroy(b ? b.gameObject : null));
            Destroy(instance.gameObject);
        }
        if (HUD.instance) Destroy(HUD.instance.gameObject);
        instance = new GameObject("Run").AddComponent<Run>();
        instance.survivorDef = survivor;
        onRunStartGlobal?.Invoke(instance);
        instance.SpawnBody(survivor, Vector3.zero, true);
        HUD.Create();
        return instance;
    }

    public CharacterBody SpawnBody(SurvivorDef survivor, Vector3 position, bool authority)
    {
        var b = Instantiate(survivor.bodyPrefab, position, Quaternion.identity).GetComponent<CharacterBody>();
        b.hasEffectiveAuthority = authority;
        bodies.Add(b);
        return b;
    }
}
