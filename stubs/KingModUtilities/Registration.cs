// Replacement for the KingModUtilities toolkit
using System;
using System.Collections.Generic;
using EnigmaticThunder.Modules;
using EntityStates;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2.UI.MainMenu;
using UnityEngine;

namespace NS_KingModUtilities;

public class CharacterModData
{
	public string CharacterName, CharacterAssetPrefabName, CharacterPrefabName;
	public List<int> ValidMainTransformationsIndexes = new();
}

public static class CharacterModDataManager
{
	private static CharacterModData[] s_data = new CharacterModData[0];
	private static CharacterModData s_missing;

	public static void AddCharacterNameData(string characterName, string assetPrefabName, string prefabName)
	{
		if (Array.FindIndex(s_data, d => d.CharacterName == characterName) >= 0)
			return;
		Array.Resize(ref s_data, s_data.Length + 1);
		s_data[s_data.Length - 1] = new CharacterModData { CharacterName = characterName, CharacterAssetPrefabName = assetPrefabName, CharacterPrefabName = prefabName };
	}

	public static ref CharacterModData GetCharacterNameData(string characterName)
	{
		int i = Array.FindIndex(s_data, d => d.CharacterName == characterName);
		s_missing = null;
		if (i < 0)
			return ref s_missing;
		return ref s_data[i];
	}
}

public class KiSkillDef : SkillDef
{
	public float kiCost;

	public override bool IsReady(GenericSkill skill)
	{
		KiHandler ki = skill.GetComponent<KiHandler>();
		return (ki ? ki.GetCurrentKi() >= kiCost : kiCost <= 0f) && base.IsReady(skill);
	}

	public override void OnExecute(GenericSkill skill)
	{
		if (kiCost > 0f)
			skill.GetComponent<KiHandler>().TrySpendKi(kiCost);
		base.OnExecute(skill);
	}
}

public class ModAISkillDriver : AISkillDriver
{
	public float maxUserKiFraction = 1f;

	public bool IsUsableWithKi(KiHandler ki) => !ki || ki.GetCurrentKi() <= maxUserKiFraction * ki.GetMaxKi();
}

public class CharacterRegistrationBase
{
	protected string m_cachedCharacterName;
	protected GameObject m_bodyPrefab, m_menuDisplay;
	protected SurvivorDef m_survivorDef;
	protected readonly Dictionary<string, SkillDef> m_skillDefs = new();
	private SkillFamily[] m_families;
	private Type m_modelSwapType;
	private Vector3 m_menuOrigin;

	// Family sizes: primary, secondary, utility, special, ultimate.
	protected void RegisterCharacter(string characterName, Type modelSwapType, Texture icon, GameObject modelPrefab, int bodyMinL, int bodyMinU, int bodyMaxL, int bodyMaxU, int descMaxC)
	{
		m_cachedCharacterName = characterName;
		m_modelSwapType = modelSwapType;
		CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(characterName);
		m_families = new[] { NewFamily(bodyMinL), NewFamily(bodyMinU), NewFamily(bodyMaxL), NewFamily(bodyMaxU), NewFamily(descMaxC) };

		GameObject go = m_bodyPrefab = NewPrefab(cmd.CharacterPrefabName);
		CharacterBody body = go.AddComponent<CharacterBody>();
		body.baseNameToken = characterName;
		body.portraitIcon = icon;
		go.AddComponent<HealthComponent>();
		go.AddComponent<CharacterMotor>();
		go.AddComponent<CharacterDirection>();
		EntityStateMachine esm = go.AddComponent<EntityStateMachine>();
		esm.customName = "Body";
		esm.mainStateType = esm.initialStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
		SkillLocator locator = go.AddComponent<SkillLocator>();
		locator.primary = NewSkill(go, 0);
		locator.secondary = NewSkill(go, 1);
		locator.utility = NewSkill(go, 2);
		locator.special = NewSkill(go, 3);
		locator.passiveSkill.enabled = true;
		RegisterStats(body);
		GameObject display = Prefabs.InstantiateClone(modelPrefab, cmd.CharacterPrefabName + "Display");
		RegisterComponents(go, display, cmd);
		RegisterSkills(go, locator);
		RegisterPassiveSkillInfo(locator);
		Bodies.Add(go);

		GameObject master = NewPrefab(characterName + "MonsterMaster");
		master.AddComponent<CharacterMaster>().bodyPrefab = go;
		master.AddComponent<BaseAI>();
		SetupAIDrivers(ref master);
		Masters.Add(master);

		m_survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
		m_survivorDef.cachedName = m_survivorDef.displayNameToken = characterName;
		m_survivorDef.bodyPrefab = go;
		m_survivorDef.displayPrefab = display;
		m_survivorDef.outroFlavorToken = CreateOutroText();
		Survivors.Add(m_survivorDef);

		GlobalEventManager.onCharacterDeathGlobal += report =>
		{
			if (report.victimBody && report.victimBody.baseNameToken == characterName)
				OnCharacterDeath(report.victimBody.gameObject);
		};
		CharacterSelectController.onReadyUp += (survivor, display) =>
		{
			if (survivor == m_survivorDef)
				OnCharacterReadyUp(display);
		};
		MainMenuController.onMainMenuShown += menu =>
		{
			m_menuOrigin = menu.transform.position;
			CallSpawnCharacterMenuDisplay();
		};
	}

	private static GameObject NewPrefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MakePrefab(go);
		return go;
	}

	private static SkillFamily NewFamily(int size)
	{
		SkillFamily family = ScriptableObject.CreateInstance<SkillFamily>();
		family.variants = new SkillFamily.Variant[size];
		return family;
	}

	private GenericSkill NewSkill(GameObject body, int family)
	{
		GenericSkill skill = body.AddComponent<GenericSkill>();
		skill.skillFamily = m_families[family];
		return skill;
	}

	protected virtual void RegisterComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd)
	{
		mainBody.AddComponent<BonusStatHandler>();
		mainBody.AddComponent<KiHandler>();
		mainBody.AddComponent(m_modelSwapType);
		displayBody.AddComponent(m_modelSwapType);
		if (MainPlugin.ENABLE_UNIQUE_SKILLS)
			mainBody.AddComponent<CharacterModSkillsHandler>().ultimate = NewSkill(mainBody, 4);
	}

	protected KiSkillDef Register_Skill(SkillFamily family, Type stateType, string name, string description, Sprite icon, bool mustKeyPress, float kiCost)
	{
		KiSkillDef def = ScriptableObject.CreateInstance<KiSkillDef>();
		def.skillName = def.skillNameToken = name;
		def.skillDescriptionToken = description;
		def.icon = icon;
		def.activationState = new SerializableEntityStateType(stateType);
		def.activationStateMachineName = "Body";
		def.interruptPriority = InterruptPriority.Skill;
		def.mustKeyPress = mustKeyPress;
		def.kiCost = kiCost;
		family.variants[Array.FindIndex(family.variants, v => v.skillDef == null)].skillDef = def;
		m_skillDefs[name] = def;
		return def;
	}

	protected ModAISkillDriver CreateRangedAISkillDriver(ref GameObject masterGO, SkillSlot slot, string skillName)
	{
		ModAISkillDriver driver = masterGO.AddComponent<ModAISkillDriver>();
		driver.customName = skillName;
		driver.skillSlot = slot;
		m_skillDefs.TryGetValue(skillName, out driver.requiredSkill);
		driver.requireSkillReady = true;
		driver.maxDistance = 40f;
		driver.aimType = AISkillDriver.AimType.AtCurrentEnemy;
		return driver;
	}

	// Only while Ki is low.
	protected ModAISkillDriver CreateKiChargeAISkillDriver(ref GameObject masterGO, SkillSlot slot, string skillName)
	{
		ModAISkillDriver driver = CreateRangedAISkillDriver(ref masterGO, slot, skillName);
		driver.maxUserKiFraction = 0.25f;
		driver.buttonPressType = AISkillDriver.ButtonPressType.Hold;
		return driver;
	}

	protected virtual void SetupAIDrivers(ref GameObject characterMasterGO)
	{
		AISkillDriver melee = characterMasterGO.AddComponent<AISkillDriver>();
		melee.customName = "PrimaryClose";
		melee.skillSlot = SkillSlot.Primary;
		melee.maxDistance = 8f;
	}

	protected GameObject SpawnCharacterMenuDisplay(GameObject prefab, Vector3 offset)
	{
		if (m_menuDisplay)
			UnityEngine.Object.Destroy(m_menuDisplay);
		return m_menuDisplay = prefab ? UnityEngine.Object.Instantiate(prefab, m_menuOrigin + offset, Quaternion.identity) : null;
	}

	protected virtual void RegisterStats(CharacterBody characterBody) { }
	protected virtual void RegisterSkills(GameObject characterPrefab, SkillLocator locator) { }
	protected virtual void RegisterPassiveSkillInfo(SkillLocator locator) { }
	protected virtual void SetupProjectiles() { }
	protected virtual void SetupValidTransformationIndexes(ref CharacterModData cmd) { }
	protected virtual void OnCharacterDeath(GameObject characterGO) { }
	protected virtual void OnCharacterReadyUp(GameObject sourceGo) { }
	protected virtual void CallSpawnCharacterMenuDisplay() { }
	protected virtual string CreateOutroText() => "";
}

public class ProjectileRegistrationManager
{
	private readonly Dictionary<string, GameObject> m_projectiles = new();

	public GameObject GetProjectile(string name) => m_projectiles.TryGetValue(name, out GameObject projectile) ? projectile : null;

	public void InitProjectileImpactData(ref GameObject projectile, bool enableForce, float forceMagnitude, float forceDirZationMultiplier, bool enableExplosion, bool destroyOnEnemy)
	{
		projectile.GetComponent<ProjectileDamage>().force = enableForce ? forceMagnitude : 0f;
		ProjectileImpactExplosion impact = projectile.GetComponent<ProjectileImpactExplosion>();
		impact.destroyOnEnemy = destroyOnEnemy;
		impact.blastRadius = enableExplosion ? 6f : 0f;
		impact.blastDamageCoefficient = enableExplosion ? 1f : 0f;
	}

	public void CreateNewProjectile(string name, DamageType damageType, GameObject projectile, GameObject ghost, GameObject impactFX)
	{
		projectile.GetComponent<ProjectileController>().ghostPrefab = ghost;
		projectile.GetComponent<ProjectileDamage>().damageType = damageType;
		projectile.GetComponent<ProjectileImpactExplosion>().impactEffect = impactFX;
		m_projectiles[name] = projectile;
		Projectiles.Add(projectile);
	}
}

public class OnProjectileDestroyComponent : MonoBehaviour
{
	public bool cameraShakeOnDestroy, shakeDecayAmplitude;
	public float shakeDuration, shakeRadius, shakeAmplitude, shakeFrequency;
	public uint SoundIDToPlayOnDestroy;
	public GameObject ExplosionFX;

	private void OnDestroy()
	{
		if (cameraShakeOnDestroy)
			MainPlugin.CreateCameraShake(transform.position, shakeDuration, shakeRadius, shakeAmplitude, shakeFrequency, 0f, shakeDecayAmplitude);
		GameObject fx = MainPlugin.SpawnFX(ExplosionFX, transform.position, transform.rotation, 3f);
		if (SoundIDToPlayOnDestroy != 0)
			MainPlugin.PlaySoundEvent(fx ? fx : gameObject, SoundIDToPlayOnDestroy, 100f);
	}
}
