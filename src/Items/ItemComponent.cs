using UnityEngine;

/// <summary>
/// A cell of the ItemSelecter list: holds the group or item it stands for and selects it on
/// click.
/// </summary>
public class ItemComponent : MonoBehaviour
{
	public object data;

	void OnClick ()
	{
		ItemSelecter.instance.Select (data);
	}
}
