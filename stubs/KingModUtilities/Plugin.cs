// Replacement for the KingModUtilities toolkit
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using RoR2;
using RoR2.UI;
using UnityEngine;

namespace NS_KingModUtilities;

[BepInPlugin("com.Talnetix.KingModUtilities", "KingModUtilities", "1.0.0")]
[BepInDependency("com.EnigmaDev.EnigmaticThunder", BepInDependency.DependencyFlags.HardDependency)]
public class MainPlugin : BaseUnityPlugin
{
	public static ConfigEntry<KeyCode> Config_TransformKey, Config_PowerDownKey, Config_UltimateKey, Config_DuoSkillKey;
	public static ConfigEntry<bool> Config_DebugMode, Config_EnableUniqueSkills, Config_ShowInGameUI, Config_EnableCharacterVoice;
	public static bool DEBUG_MODE => Config_DebugMode.Value;
	public static bool ENABLE_UNIQUE_SKILLS => Config_EnableUniqueSkills.Value;
	public static bool ShowInGameUI => Config_ShowInGameUI.Value;
	public static bool ENABLE_CHARACTER_VOICE => Config_EnableCharacterVoice.Value;

	public static Action s_delegate_ResetStaticCharacterValues;
	public static ProjectileRegistrationManager s_projectileRegistrationManager = new();
	private static PopUpTextHandler s_popUpTextHandler;

	private void Awake()
	{
		Config_TransformKey = Config.Bind("Keys", "TransformKey", KeyCode.F);
		Config_PowerDownKey = Config.Bind("Keys", "PowerDownKey", KeyCode.X);
		Config_UltimateKey = Config.Bind("Keys", "UltimateKey", KeyCode.V);
		Config_DuoSkillKey = Config.Bind("Keys", "DuoSkillKey", KeyCode.G);
		Config_DebugMode = Config.Bind("General", "DebugMode", false);
		Config_EnableUniqueSkills = Config.Bind("General", "EnableUniqueSkills", true);
		Config_ShowInGameUI = Config.Bind("General", "ShowInGameUI", true);
		Config_EnableCharacterVoice = Config.Bind("General", "EnableCharacterVoice", true);
		AssetLoader.LoadSoundBank("KingModUtilities.base_soundbank.bnk");
		Run.onRunStartGlobal += OnRunStart;
		HUD.onHudCreated += hud => UIManager.Get().OnHudCreated(hud);
	}

	private static void OnRunStart(Run run)
	{
		TransformationHandler.ResetStaticValues();
		DuoSkillHandler.ResetStaticValues();
		s_delegate_ResetStaticCharacterValues?.Invoke();
		TransformationBank.SetupRuntimeTransformationIndexes(run.survivorDef?.bodyPrefab?.GetComponent<CharacterBody>()?.baseNameToken);
	}

	public static void DebugLog(string message)
	{
		if (DEBUG_MODE)
			Debug.Log("[KingModUtilities] " + message);
	}

	public static string ColorText(string text, string color) => "<color=" + color + ">" + text + "</color>";

	public static uint PlaySoundEvent(GameObject go, uint soundID, float volume) => AkSoundEngine.PostEvent(soundID, go);

	public static uint PlayVoiceSoundEvent(GameObject go, uint soundID, float volume) => ENABLE_CHARACTER_VOICE ? PlaySoundEvent(go, soundID, volume) : 0;

	public static void StopSoundEvent(ref uint playingID)
	{
		if (playingID != 0)
			AkSoundEngine.StopPlayingID(playingID);
		playingID = 0;
	}

	public static GameObject SpawnFX(GameObject prefab, Vector3 position, Quaternion rotation, float lifetime = 0f)
	{
		if (!prefab)
			return null;
		GameObject fx = UnityEngine.Object.Instantiate(prefab, position, rotation);
		if (lifetime > 0f)
			UnityEngine.Object.Destroy(fx, lifetime);
		return fx;
	}

	public static ShakeEmitter CreateCameraShake(Vector3 position, float duration, float radius, float amplitude, float frequency, float cycleOffset, bool decay = false)
	{
		GameObject go = new GameObject("CameraShake");
		go.transform.position = position;
		ShakeEmitter shake = go.AddComponent<ShakeEmitter>();
		shake.duration = duration;
		shake.radius = radius;
		shake.amplitudeTimeDecay = decay;
		shake.shakeOnStart = true;
		shake.wave = new Wave { amplitude = amplitude, frequency = frequency, cycleOffset = cycleOffset };
		UnityEngine.Object.Destroy(go, duration);
		return shake;
	}

	public static PopUpTextHandler GetPopUpTextHandler()
	{
		if (!s_popUpTextHandler)
			s_popUpTextHandler = new GameObject("KingModPopUpText").AddComponent<PopUpTextHandler>();
		return s_popUpTextHandler;
	}

	public static Vector2 GetScreenSizeScaled(Vector2 fraction) => new Vector2(fraction.x * Screen.width, fraction.y * Screen.height);

	public static Transform FindTransformRecursive(Transform parent, string name)
	{
		if (!parent || parent.name == name)
			return parent;
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform found = FindTransformRecursive(parent.GetChild(i), name);
			if (found)
				return found;
		}
		return null;
	}
}

public static class KingUtil
{
	public static float PercentToMult(float percent) => percent / 100f;
}

public class HUDUIElement : MonoBehaviour { }

public class UIManager
{
	public static Action<Transform> s_delegate_AddAdditionalHUDUIElements;
	private static UIManager s_instance;
	private Transform m_hudRoot;

	public static UIManager Get() => s_instance ??= new UIManager();

	public void OnHudCreated(HUD hud)
	{
		m_hudRoot = hud.mainContainer;
		s_delegate_AddAdditionalHUDUIElements?.Invoke(m_hudRoot);
	}

	public HUDUIElement FindHUDUIElement(string name)
	{
		Transform element = MainPlugin.FindTransformRecursive(m_hudRoot, name);
		return element ? element.GetComponent<HUDUIElement>() : null;
	}
}

public class PopUpTextHandler : MonoBehaviour
{
	public const float SHOW_TIME = 3f;
	private readonly Queue<string> m_queue = new();
	private string m_currentText;
	private float m_timeLeft;

	public void AddNewPopUpText(string text)
	{
		m_queue.Enqueue(text);
		ShowNext();
	}

	private void ShowNext()
	{
		if (m_currentText != null || m_queue.Count == 0)
			return;
		m_currentText = m_queue.Dequeue();
		m_timeLeft = SHOW_TIME;
	}

	private void Update()
	{
		if (m_currentText != null && (m_timeLeft -= Time.deltaTime) <= 0f)
			m_currentText = null;
		ShowNext();
	}

	private void OnGUI()
	{
		if (m_currentText != null)
			GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, 40f), m_currentText);
	}
}
