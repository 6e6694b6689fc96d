// Replacement for the KingModUtilities toolkit
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_KingModUtilities;

public class CharacterModComponent : MonoBehaviour
{
	private bool m_ready, m_uiReady;

	public virtual void Init() => m_ready = true;
	protected virtual bool InitUI() => true;
	protected virtual void InternalUpdate() { }

	private void Update()
	{
		if (!m_ready)
			Init();
		if (!m_ready)
			return;
		if (!m_uiReady && IsAuthority())
			m_uiReady = InitUI();
		InternalUpdate();
	}

	public bool IsAuthority() => GetCharacterBody() is CharacterBody body && body.hasEffectiveAuthority;

	public bool IsInMainState()
	{
		EntityStateMachine esm = GetEntityStateMachine();
		return esm && esm.state != null && esm.state.GetType() == esm.mainStateType.stateType;
	}

	public bool CanBeStunned()
	{
		EntityStateMachine esm = GetEntityStateMachine();
		return esm && (esm.state == null || esm.state.GetMinimumInterruptPriority() <= InterruptPriority.Stun);
	}

	public string GetCharacterName() => GetCharacterBody()?.baseNameToken;

	public CharacterBody GetCharacterBody() => GetComponent<CharacterBody>();
	public EntityStateMachine GetEntityStateMachine() => EntityStateMachine.FindByCustomName(gameObject, "Body");
	public CharacterDirection GetCharacterDirection() => GetComponent<CharacterDirection>();
	public CharacterMotor GetCharacterMotor() => GetComponent<CharacterMotor>();
	public CharacterModelSwapBase GetCharacterModelSwap() => GetComponent<CharacterModelSwapBase>();
	public NetworkHandler GetNetworkHandler() => GetComponent<NetworkHandler>();
}

// One process: runs locally.
public class NetworkHandler : NetworkBehaviour
{
	public void PlaySoundNetworked(GameObject go, uint soundID, float volume, bool isVoice = false)
	{
		if (isVoice)
			MainPlugin.PlayVoiceSoundEvent(go, soundID, volume);
		else
			MainPlugin.PlaySoundEvent(go, soundID, volume);
	}

	public void ApplyBuffNetworked(GameObject go, BuffIndex buff, float duration) => go.GetComponent<CharacterBody>()?.AddTimedBuff(buff, duration);

	public void PlayAnimationNetworked(CharacterDirection direction, string stateName, float crossfade = 0.1f, int layer = 0)
	{
		Animator animator = direction ? direction.modelAnimator : null;
		if (animator && crossfade > 0f)
			animator.CrossFadeInFixedTime(stateName, crossfade, layer);
		else if (animator)
			animator.Play(stateName, layer);
	}
}

public class KiHandler : CharacterModComponent
{
	public float m_baseMaxKi = 100f, m_maxKiPerLevel = 25f, m_kiRegenPerSecond = 2f;
	private float m_ki = -1f;

	public float GetMaxKi() => m_baseMaxKi + m_maxKiPerLevel * ((GetCharacterBody()?.level ?? 1f) - 1f);
	public float GetCurrentKi() => m_ki < 0f ? GetMaxKi() : m_ki;
	public void AddKi(float amount) => m_ki = Mathf.Clamp(GetCurrentKi() + amount, 0f, GetMaxKi());

	public bool TrySpendKi(float cost)
	{
		if (GetCurrentKi() < cost)
			return false;
		AddKi(-cost);
		return true;
	}

	protected override void InternalUpdate() => AddKi(m_kiRegenPerSecond * Time.deltaTime);
}

public struct BonusStat
{
	public string m_statName;
	public float m_add, m_mult;

	public BonusStat(string statName, float add, float mult)
	{
		m_statName = statName;
		m_add = add;
		m_mult = mult;
	}
}

public class BonusStatBundle
{
	public string m_name;
	public Sprite m_icon;
	public float m_duration, m_endTime;
	public List<BonusStat> m_bonusStats = new();

	public BonusStatBundle(string name, Sprite icon, float duration)
	{
		m_name = name;
		m_icon = icon;
		m_duration = duration;
	}

	public void AddBonusStat(ref BonusStat stat) => m_bonusStats.Add(stat);
}

// stat = (stat + adds) x (1 + mults)
public class BonusStatHandler : MonoBehaviour
{
	private List<BonusStatBundle> m_bundles;

	static BonusStatHandler() => CharacterBody.onRecalculateStats += ApplyBonusStats;

	private void Awake() => m_bundles = new List<BonusStatBundle>();

	public void AddBonusStatBundle(BonusStatBundle bundle)
	{
		m_bundles.RemoveAll(b => b.m_name == bundle.m_name);
		bundle.m_endTime = bundle.m_duration > 0f ? Time.time + bundle.m_duration : 0f;
		m_bundles.Add(bundle);
		GetComponent<CharacterBody>().RecalculateStats();
	}

	public void RemoveBonusStatBundle(string name) => Remove(b => b.m_name == name);

	private void Update() => Remove(b => b.m_endTime > 0f && Time.time >= b.m_endTime);

	private void Remove(System.Predicate<BonusStatBundle> match)
	{
		if (m_bundles.RemoveAll(match) > 0)
			GetComponent<CharacterBody>().RecalculateStats();
	}

	private float Scale(string stat, float value)
	{
		List<BonusStat> bonuses = m_bundles.SelectMany(b => b.m_bonusStats).Where(b => b.m_statName == stat).ToList();
		return (value + bonuses.Sum(b => b.m_add)) * (1f + bonuses.Sum(b => b.m_mult));
	}

	private static void ApplyBonusStats(CharacterBody body)
	{
		BonusStatHandler h = body.GetComponent<BonusStatHandler>();
		if (!h || h.m_bundles == null)
			return;
		body.maxHealth = h.Scale("maxHealth", body.maxHealth);
		body.regen = h.Scale("regen", body.regen);
		body.moveSpeed = h.Scale("moveSpeed", body.moveSpeed);
		body.attackSpeed = h.Scale("attackSpeed", body.attackSpeed);
		body.damage = h.Scale("damage", body.damage);
		body.armor = h.Scale("armor", body.armor);
	}
}

public class CharacterModSkillsHandler : CharacterModComponent
{
	public GenericSkill ultimate;

	protected override void InternalUpdate()
	{
		if (IsAuthority() && Input.GetKeyDown(MainPlugin.Config_UltimateKey.Value))
			TryExecuteUltimate();
	}

	public bool TryExecuteUltimate()
	{
		TransformationHandler th = GetComponent<TransformationHandler>();
		CharacterTransformationData data = GetComponent<CharacterTransformationData>();
		MainTransformationState form = th ? th.GetCurrentTransformation() : null;
		if (form == null || !data || !ultimate)
			return false;
		string skillName = data.GetTransformationSkillName(form.GetID());
		foreach (SkillFamily.Variant variant in ultimate.skillFamily.variants)
		{
			SkillDef def = variant.skillDef;
			if (def && def.skillName == skillName && def.IsReady(ultimate))
			{
				def.OnExecute(ultimate);
				return true;
			}
		}
		return false;
	}
}
