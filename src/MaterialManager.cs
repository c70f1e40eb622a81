using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes each ground material once and hands out the same one for an equal key, so the field's
/// many panels share a few materials.
/// </summary>
public static class MaterialManager {

	static Dictionary<object, Material> materials = new Dictionary<object, Material>();
	static List<Material> faders = new List<Material>();
	static Color faderColor = Color.white;

	/// <summary>
	/// The tint of the blend patches (set by the time of day); it applies to those made already.
	/// </summary>
	public static Color FaderColor {
		get { return faderColor; }
		set {
			faderColor = value;
			foreach (Material m in faders) {
				m.color = value;
			}
		}
	}

	public static Material GetMaterial(DiffuseMaterialInfo info) {
		Material material;
		if (!materials.TryGetValue(info, out material)) {
			material = new Material((Material)Resources.Load(info.path));
			material.mainTextureScale = info.scale;
			materials[info] = material;
		}
		return material;
	}

	public static Material GetMaterial(FaderMaterialInfo info) {
		Material material;
		if (!materials.TryGetValue(info, out material)) {
			material = new Material(Shader.Find("Custom/Fader"));
			material.SetTexture("_MainTex", ((Material)Resources.Load(info.mainPath)).mainTexture);
			material.SetTextureScale("_MainTex", info.mainScale);
			material.SetTexture("_SubTex", ((Material)Resources.Load(info.subPath)).mainTexture);
			material.SetTextureScale("_SubTex", info.subScale);
			material.SetFloat("_Rotation", info.rotation * 90f);
			material.SetFloat("_Linear", info.isLinear ? 1f : 0f);
			material.SetFloat("_Invert", info.isInvert ? 1f : 0f);
			material.color = faderColor;
			materials[info] = material;
			faders.Add(material);
		}
		return material;
	}
}
