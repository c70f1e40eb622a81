using UnityEngine;

/// <summary>
/// Key of a ground material: the material under Resources and the scale of its texture.
/// </summary>
public class DiffuseMaterialInfo {

	public string path;
	public Vector2 scale;

	public DiffuseMaterialInfo(string path, Vector2 scale) {
		this.path = path;
		this.scale = scale;
	}

	public override bool Equals(object obj) {
		DiffuseMaterialInfo other = obj as DiffuseMaterialInfo;
		return other != null && path == other.path && scale.x == other.scale.x && scale.y == other.scale.y;
	}

	public override int GetHashCode() {
		return path.GetHashCode() ^ scale.x.GetHashCode() ^ (scale.y.GetHashCode() << 1);
	}
}
