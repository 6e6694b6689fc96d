// Replacement for the KingModUtilities toolkit
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace NS_KingModUtilities;

public class CharacterModSkillState : EntityState
{
	protected NetworkHandler GetNetworkHandler() => GetComponent<NetworkHandler>();
	protected KiHandler GetKiHandler() => GetComponent<KiHandler>();
	protected float GetDamage(float coefficient) => coefficient * characterBody.damage;
	protected Vector3 GetAimDirection() => characterDirection ? characterDirection.forward : Vector3.forward;
	public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.PrioritySkill;

	protected BlastAttack FireBlast(Vector3 position, float radius, float damageCoefficient, float force = 0f)
	{
		BlastAttack blast = new BlastAttack { attacker = gameObject, position = position, radius = radius, baseDamage = GetDamage(damageCoefficient), baseForce = force };
		blast.Fire();
		return blast;
	}

	protected BulletAttack FireBeam(Vector3 origin, Vector3 direction, float radius, float maxDistance, float damageCoefficient, GameObject hitEffect = null)
	{
		BulletAttack beam = new BulletAttack { owner = gameObject, origin = origin, aimVector = direction, radius = radius, maxDistance = maxDistance, damage = GetDamage(damageCoefficient), bulletCount = 1, hitEffectPrefab = hitEffect };
		beam.Fire();
		return beam;
	}

	protected GameObject FireProjectile(string registeredProjectileName, Vector3 position, Quaternion rotation, float damageCoefficient)
	{
		GameObject prefab = MainPlugin.s_projectileRegistrationManager.GetProjectile(registeredProjectileName);
		return prefab ? ProjectileManager.instance.FireProjectile(prefab, position, rotation, gameObject, GetDamage(damageCoefficient), prefab.GetComponent<ProjectileDamage>().force, false) : null;
	}
}

// Charge, then a beam from between the hands.
public class DuoSkillState : CharacterModSkillState
{
	protected virtual float ChargeTime => 3f;
	protected virtual float FireTime => 1.5f;
	protected virtual float DamageCoefficient => 50f;
	private bool m_fired;

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (!m_fired && fixedAge >= ChargeTime)
		{
			m_fired = true;
			FireBeam((GetLeftHandBonePosition() + GetRightHandBonePosition()) * 0.5f, GetAimDirection(), 5f, 300f, DamageCoefficient);
		}
		if (fixedAge >= ChargeTime + FireTime)
			outer.SetNextStateToMain();
	}

	protected Vector3 GetLeftHandBonePosition() => GetBonePosition("LeftHand");
	protected Vector3 GetRightHandBonePosition() => GetBonePosition("RightHand");

	private Vector3 GetBonePosition(string boneName)
	{
		Transform bone = MainPlugin.FindTransformRecursive(transform, boneName);
		return bone ? bone.position : transform.position;
	}
}

public class DuoFinalKamehamehaSkill : DuoSkillState { }

public class DuoGalickGunSkill : DuoSkillState
{
	protected override float ChargeTime => 2.5f;
	protected override float DamageCoefficient => 40f;
}

public static class DuoSkillManager
{
	private static readonly List<(string skill, string character, Type type)> s_registrations = new();

	public static void AddDuoSkillRegistration(string skillName, string characterName, Type stateType) => s_registrations.Add((skillName, characterName, stateType));

	public static Type GetDuoSkillType(string skillName, string characterName) => s_registrations.FirstOrDefault(r => r.skill == skillName && r.character == characterName).type;

	public static string FindSharedDuoSkill(string characterA, string characterB) => s_registrations.Select(r => r.skill).FirstOrDefault(s => GetDuoSkillType(s, characterA) != null && GetDuoSkillType(s, characterB) != null);
}

// Another fighter's request while one is open starts, on both, their first shared duo skill.
public class DuoSkillHandler : CharacterModComponent
{
	public const float REQUEST_TIME = 5f;
	private static DuoSkillHandler s_openRequest;
	private static float s_openRequestEndTime;

	public static void ResetStaticValues() => s_openRequest = null;
	protected virtual uint GetRequestSoundID() => 0;
	public bool HasOpenRequest() => s_openRequest == this && Time.time <= s_openRequestEndTime;

	protected override void InternalUpdate()
	{
		if (IsAuthority() && Input.GetKeyDown(MainPlugin.Config_DuoSkillKey.Value))
			RequestDuoSkill();
	}

	public void RequestDuoSkill()
	{
		if (!IsInMainState())
			return;
		MainPlugin.PlayVoiceSoundEvent(gameObject, GetRequestSoundID(), 100f);
		DuoSkillHandler partner = s_openRequest;
		string skillName = partner && partner != this && partner.HasOpenRequest() && partner.IsInMainState() ? DuoSkillManager.FindSharedDuoSkill(partner.GetCharacterName(), GetCharacterName()) : null;
		s_openRequest = skillName == null ? this : null;
		s_openRequestEndTime = Time.time + REQUEST_TIME;
		if (skillName == null)
			return;
		partner.StartDuoSkill(skillName);
		StartDuoSkill(skillName);
	}

	private void StartDuoSkill(string skillName)
	{
		GetEntityStateMachine().SetState((EntityState)Activator.CreateInstance(DuoSkillManager.GetDuoSkillType(skillName, GetCharacterName())));
	}
}
