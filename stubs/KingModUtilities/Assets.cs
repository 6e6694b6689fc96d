// Replacement for the KingModUtilities toolkit
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace NS_KingModUtilities;

public static class AssetLoader
{
	public static void LoadAssetBundle(string resourceName, ref AssetBundle bundle)
	{
		byte[] bytes = ReadResource(resourceName);
		if (bytes != null)
			bundle = AssetBundle.LoadFromMemory(bytes);
	}

	public static void LoadSoundBank(string resourceName)
	{
		byte[] bytes = ReadResource(resourceName);
		if (bytes != null)
			AkSoundEngine.LoadBank(bytes);
	}

	public static void LoadAsset<T>(ref T field, string name, AssetBundle bundle) where T : UnityEngine.Object
	{
		field = bundle ? bundle.LoadAsset<T>(name) : null;
	}

	// Names carry their assembly's root namespace.
	private static byte[] ReadResource(string resourceName)
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
		{
			using Stream stream = assembly.GetManifestResourceStream(resourceName);
			if (stream != null)
			{
				MemoryStream memory = new();
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
		Debug.LogError("[KingModUtilities] Missing resource " + resourceName);
		return null;
	}
}

public static class BaseAssets
{
	public static Sprite MeleeStrikeSkillIcon, KiBlastBarrageSkillIcon, MeleeSkillIcon, KiChargeSkillIcon, TransformationSkillIcon, Black_Background;
	public static GameObject BlankGO, EmpoweredKiChargeFX;

	static BaseAssets()
	{
		FieldInfo[] fields = typeof(BaseAssets).GetFields();
		AssetBundle bundle = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(string.Join("\n", fields.Select(f => f.FieldType.Name + " " + f.Name))));
		foreach (FieldInfo f in fields)
			f.SetValue(null, f.FieldType == typeof(Sprite) ? (object)bundle.LoadAsset<Sprite>(f.Name) : bundle.LoadAsset<GameObject>(f.Name));
	}
}

// Wwise ids: 32-bit FNV-1 of the lower-cased event name (base_soundbank.bnk).
public static class BaseSounds
{
	public static readonly uint explosion_0 = 1278156267u;
	public static readonly uint kicharge_start = 2818766628u;
	public static readonly uint kicharge_loop = 1301431578u;
	public static readonly uint transformation = 1019635502u;
}
