// Stand-in for the game: its entity states
using System;
using RoR2;
using UnityEngine;

namespace EntityStates;

public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Stun, Frozen, Vehicle, Death }

public struct SerializableEntityStateType
{
    public SerializableEntityStateType(Type stateType) { this.stateType = stateType; }
    public Type stateType { get; set; }
}

public class EntityState
{
    public EntityStateMachine outer;
    public float age, fixedAge;
    public GameObject gameObject => outer.gameObject;
    public Transform transform => outer.transform;
    public bool isAuthority => characterBody && characterBody.hasEffectiveAuthority;
    public CharacterBody characterBody => GetComponent<CharacterBody>();
    public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
    public CharacterDirection characterDirection => GetComponent<CharacterDirection>();
    public SkillLocator skillLocator => GetComponent<SkillLocator>();
    public HealthComponent healthComponent => GetComponent<HealthComponent>();
    public T GetComponent<T>() => outer.GetComponent<T>();
    public virtual void OnEnter() { }
    public virtual void OnExit() { }
    public virtual void Update() => age += Time.deltaTime;
    public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
    public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
    public static void Destroy(UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);
}

/// <summary>
/// GenericCharacterMain is an empty state in this stub, unlike the game's, which reads input each
/// frame to move, jump and fire skills.
/// </summary>
public class GenericCharacterMain : EntityState { }
