/// <summary>
/// Value type wrapping a single private name string.
/// </summary>
public struct GCObject {
	string name;
}
