using UnityEngine;

/// <summary>
/// Key of a blend patch between two ground materials: both materials and texture scales, the
/// patch's quarter turns, whether the border is straight (else a corner) and which side is main.
/// </summary>
public class FaderMaterialInfo {

	public string mainPath;
	public string subPath;
	public Vector2 mainScale;
	public Vector2 subScale;
	public int rotation;
	public bool isLinear;
	public bool isInvert;

	public FaderMaterialInfo(string mainPath, string subPath, Vector2 mainScale, Vector2 subScale, int rotation, bool isLinear, bool isInvert) {
		this.mainPath = mainPath;
		this.subPath = subPath;
		this.mainScale = mainScale;
		this.subScale = subScale;
		this.rotation = rotation;
		this.isLinear = isLinear;
		this.isInvert = isInvert;
	}

	public override bool Equals(object obj) {
		FaderMaterialInfo other = obj as FaderMaterialInfo;
		return other != null && ToString() == other.ToString();
	}

	public override int GetHashCode() {
		return ToString().GetHashCode();
	}

	public override string ToString() {
		return mainPath + "|" + subPath + "|" + mainScale.x + "," + mainScale.y + "|" + subScale.x + "," + subScale.y
			+ "|" + rotation + "|" + isLinear + "|" + isInvert;
	}
}
