// Replacement for the KingModUtilities toolkit
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntityStates;
using UnityEngine;

namespace NS_KingModUtilities;

public enum ETransformationType { Main, Kaioken, Special }

public class MainTransformationState
{
	public string m_name;
	public ETransformationType m_type;
	public float m_damagePercentBonus, m_armorPercentBonus, m_chargeMultMod, m_totalMasteryLevelsToUnlock;
	public GameObject m_auraFX;
	public Material m_eyebrowMaterial;

	public string GetName() => m_name;
	public string GetID() => "T" + m_name.Replace(" ", "");
	public MainTransformationState Clone() => (MainTransformationState)MemberwiseClone();
}

public static class TransformationBank
{
	public static Action<string> SetupDefaultRuntimeTransformationIndexes_Delegate;
	public static readonly List<MainTransformationState> s_loadedTransformations = new();
	public static readonly List<int> s_chosenRuntimeIndexes = new();

	// Name, damage and armor bonus, charge speed bonus, total mastery to unlock.
	static TransformationBank()
	{
		Add("Base Form", 0f, 0f, 0f, 0f);
		Add("Super Saiyan", 0.5f, 0.25f, 0.25f, 0f);
		Add("Ascended Super Saiyan", 0.65f, 0.35f, 0.3f, 4f);
		Add("Super Saiyan 2", 0.8f, 0.4f, 0.4f, 8f);
		Add("Super Saiyan 3", 1f, 0.4f, 0.5f, 12f);
		Add("Super Saiyan God", 1.2f, 0.6f, 0.6f, 16f);
		Add("Super Saiyan Blue", 1.5f, 0.75f, 0.75f, 20f);
		Add("Super Saiyan Blue Evolved", 1.8f, 0.9f, 0.9f, 26f);
		Add("Super Saiyan God 3", 2f, 1f, 1f, 30f);
		Add("Super Saiyan Blue 3", 2.3f, 1.1f, 1.1f, 34f);
		Add("Super Saiyan 4", 2.6f, 1.3f, 1.2f, 38f);
		Add("Super Saiyan Blue Evolved 3", 3f, 1.5f, 1.4f, 44f);
		Add("Kaioken None", 0f, 0f, 0f, 0f, ETransformationType.Kaioken);
		AssetBundle placeholders = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(string.Concat(s_loadedTransformations.Select(t => "GameObject " + t.GetID() + "Aura\nMaterial " + t.GetID() + "Eyebrows\n"))));
		foreach (MainTransformationState t in s_loadedTransformations.Skip(1))
		{
			t.m_auraFX = placeholders.LoadAsset<GameObject>(t.GetID() + "Aura");
			t.m_eyebrowMaterial = placeholders.LoadAsset<Material>(t.GetID() + "Eyebrows");
		}
	}

	private static void Add(string name, float damage, float armor, float chargeMult, float unlock, ETransformationType type = ETransformationType.Main)
	{
		s_loadedTransformations.Add(new MainTransformationState { m_name = name, m_type = type, m_damagePercentBonus = damage, m_armorPercentBonus = armor, m_chargeMultMod = chargeMult, m_totalMasteryLevelsToUnlock = unlock });
	}

	public static int FindLoadedTransformationIndex(string name) => s_loadedTransformations.FindIndex(t => t.GetName() == name);

	public static void AddChosenRuntimeTransformationIndex_Unsorted(int index)
	{
		if (index >= 0 && !s_chosenRuntimeIndexes.Contains(index))
			s_chosenRuntimeIndexes.Add(index);
	}

	public static void SetupRuntimeTransformationIndexes(string characterName)
	{
		s_chosenRuntimeIndexes.Clear();
		SetupDefaultRuntimeTransformationIndexes_Delegate?.Invoke(characterName);
	}
}

public class TModifier
{
	private readonly List<(string field, float add, float mult)> m_elements = new();

	public void AddElement(string fieldName, float add, float mult) => m_elements.Add((fieldName, add, mult));

	public MainTransformationState Apply(MainTransformationState form)
	{
		MainTransformationState result = form.Clone();
		foreach ((string field, float add, float mult) in m_elements)
		{
			var info = typeof(MainTransformationState).GetField(field);
			info.SetValue(result, (float)info.GetValue(result) * mult + add);
		}
		return result;
	}
}

public class CharacterTransformationData : MonoBehaviour
{
	public virtual string GetTransformationSkillName(string transformationSkillNameID) => "None";
	public virtual TModifier GetTransformationModifier() => new TModifier();
}

public class TransformationCutsceneState : EntityState
{
	public float cutsceneTime = 1.5f;
	public bool forceToGround, lerpingZoomCam;
	public Action onCutsceneEnd;

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (fixedAge < cutsceneTime)
			return;
		Action end = onCutsceneEnd;
		onCutsceneEnd = null;
		end?.Invoke();
		outer.SetNextStateToMain();
	}

	public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Frozen;
}

public class TransformationHandler : CharacterModComponent
{
	public const float SECONDS_PER_MASTERY_LEVEL = 30f, MAX_TAP_TIME = 0.5f;
	private const string BONUS_NAME = "TransformationBonus";
	// Per character and form, for the run.
	private static readonly Dictionary<string, float> s_masteryExperience = new();
	private static readonly HashSet<string> s_transformedOnce = new();
	private MainTransformationState m_current;
	private int m_currentIndex = -1;
	private float m_keyDownTime = float.MinValue;

	public static void ResetStaticValues()
	{
		s_masteryExperience.Clear();
		s_transformedOnce.Clear();
	}

	protected virtual void OnStartTransforming(MainTransformationState mTState) { }
	protected virtual void OnTransformedFirstTime(MainTransformationState mTState) { }
	protected virtual float GetMasteryTimeExperienceMult() => 1f;

	public MainTransformationState GetCurrentTransformation() => m_current;

	public MainTransformationState GetModifiedTransformation(int index)
	{
		CharacterTransformationData data = GetComponent<CharacterTransformationData>();
		return (data ? data.GetTransformationModifier() : new TModifier()).Apply(TransformationBank.s_loadedTransformations[index]);
	}

	private string Key(string formID) => GetCharacterName() + "|" + formID;

	public int GetTotalMasteryLevels()
	{
		string prefix = Key("");
		return s_masteryExperience.Where(kv => kv.Key.StartsWith(prefix)).Sum(kv => (int)(kv.Value / SECONDS_PER_MASTERY_LEVEL));
	}

	protected override void InternalUpdate()
	{
		string key = Key(m_current != null ? m_current.GetID() : "TBaseForm");
		s_masteryExperience.TryGetValue(key, out float experience);
		s_masteryExperience[key] = experience + Time.deltaTime * GetMasteryTimeExperienceMult();
		if (!IsAuthority())
			return;
		KeyCode transformKey = MainPlugin.Config_TransformKey.Value;
		if (Input.GetKeyDown(transformKey))
			m_keyDownTime = Time.time;
		if (Input.GetKeyUp(transformKey) && Time.time - m_keyDownTime <= MAX_TAP_TIME)
			TransformToNext();
		if (Input.GetKeyDown(MainPlugin.Config_PowerDownKey.Value))
			PowerDown();
	}

	// Next chosen form, valid for this character and unlocked.
	public bool TransformToNext()
	{
		CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(GetCharacterName());
		if (cmd == null || !IsInMainState())
			return false;
		foreach (int index in TransformationBank.s_chosenRuntimeIndexes.Where(i => i > m_currentIndex && cmd.ValidMainTransformationsIndexes.Contains(i)).OrderBy(i => i))
		{
			MainTransformationState form = GetModifiedTransformation(index);
			if (form.m_totalMasteryLevelsToUnlock > GetTotalMasteryLevels())
				continue;
			OnStartTransforming(form);
			MainPlugin.PlaySoundEvent(gameObject, BaseSounds.kicharge_start, 100f);
			TransformationCutsceneState cutscene = new();
			cutscene.onCutsceneEnd = () => ApplyTransformation(form, index);
			GetEntityStateMachine().SetState(cutscene);
			return true;
		}
		return false;
	}

	private void ApplyTransformation(MainTransformationState form, int index)
	{
		if (s_transformedOnce.Add(Key(form.GetID())))
			OnTransformedFirstTime(form);
		MainPlugin.PlaySoundEvent(gameObject, BaseSounds.transformation, 100f);
		SetForm(form, index);
	}

	public bool PowerDown()
	{
		if (m_current == null || !IsInMainState())
			return false;
		SetForm(null, -1);
		return true;
	}

	private void SetForm(MainTransformationState form, int index)
	{
		m_current = form;
		m_currentIndex = index;
		BonusStatHandler bonusStats = GetComponent<BonusStatHandler>();
		bonusStats?.RemoveBonusStatBundle(BONUS_NAME);
		if (form != null && bonusStats)
		{
			BonusStatBundle bundle = new(BONUS_NAME, null, 0f);
			BonusStat damage = new("damage", 0f, form.m_damagePercentBonus), armor = new("armor", 0f, form.m_armorPercentBonus);
			bundle.AddBonusStat(ref damage);
			bundle.AddBonusStat(ref armor);
			bonusStats.AddBonusStatBundle(bundle);
		}
		GetCharacterModelSwap()?.ApplyTransformationVisuals(form);
	}
}
