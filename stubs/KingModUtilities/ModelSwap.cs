// Replacement for the KingModUtilities toolkit
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace NS_KingModUtilities;

public class CharacterModelSwapBase : MonoBehaviour
{
	protected int m_skinCount = 1, m_skinIndex;
	protected string m_characterName;
	protected Renderer m_faceRenderer;
	protected Transform m_modelTransform, m_currentSkinTransform;
	private Material[] m_skinFaceMaterials;
	private Dictionary<ETransformationType, GameObject> m_loopingAuras;

	protected virtual GameObject GetCharacterAssetPrefab() => null;
	protected virtual void InitAdditionalParts(Transform currentSkinTransform) { }
	protected virtual void OnDisplayModelEnter() { }
	public string GetSkinTransformName() => m_characterName + "_Skin" + m_skinIndex;

	// On a body the model is spawned under it; a display is the model itself.
	protected void InitCharacterModel(CharacterModData cmd)
	{
		m_characterName = cmd.CharacterName;
		CharacterBody body = GetComponent<CharacterBody>();
		GameObject prefab = body ? GetCharacterAssetPrefab() : null;
		m_modelTransform = prefab ? Instantiate(prefab, transform).transform : transform;
		CharacterDirection direction = GetComponent<CharacterDirection>();
		if (direction)
			direction.modelAnimator = m_modelTransform.GetComponent<Animator>();
		m_skinIndex = body ? System.Math.Max(0, System.Math.Min(body.skinIndex, m_skinCount - 1)) : 0;
		for (int i = 0; i < m_skinCount; i++)
		{
			Transform skin = MainPlugin.FindTransformRecursive(m_modelTransform, m_characterName + "_Skin" + i);
			if (skin)
				skin.gameObject.SetActive(i == m_skinIndex);
			if (i == m_skinIndex)
				m_currentSkinTransform = skin;
		}
		Transform face = MainPlugin.FindTransformRecursive(m_currentSkinTransform, GetSkinTransformName() + "_Face");
		m_faceRenderer = face ? face.GetComponent<Renderer>() : null;
		m_skinFaceMaterials = m_faceRenderer ? m_faceRenderer.materials : null;
		InitAdditionalParts(m_currentSkinTransform);
		if (!body)
			OnDisplayModelEnter();
	}

	protected virtual void SetEyebrowMaterial(Material newMat)
	{
		if (!m_faceRenderer)
			return;
		Material[] materials = m_faceRenderer.materials;
		materials[0] = newMat;
		m_faceRenderer.SetMaterials(materials, materials.Length);
	}

	public void ApplyTransformationVisuals(MainTransformationState form)
	{
		ChangeLoopingAura(form?.m_auraFX, ETransformationType.Main);
		if (form != null && form.m_eyebrowMaterial)
			SetEyebrowMaterial(form.m_eyebrowMaterial);
		else if (m_skinFaceMaterials != null)
			m_faceRenderer.SetMaterials(m_skinFaceMaterials, m_skinFaceMaterials.Length);
	}

	public void ChangeLoopingAura(GameObject auraPrefab, ETransformationType type)
	{
		m_loopingAuras ??= new();
		if (m_loopingAuras.TryGetValue(type, out GameObject old) && old)
			Destroy(old);
		m_loopingAuras[type] = auraPrefab ? Instantiate(auraPrefab, transform) : null;
	}

	public GameObject GetLoopingAura(ETransformationType type) => m_loopingAuras != null && m_loopingAuras.TryGetValue(type, out GameObject aura) && aura ? aura : null;
}
