/*
 * Holds inspector fields for level settings, clears Level_Reset_Btn and stores itself statically
 * on Start.
 */
using UnityEngine;

/// <summary>
/// 未実装
/// </summary>

public class TitanDebugger : MonoBehaviour {

	public bool Level_Reset_Btn=false;
	public int Level = 15;
	public bool InitializeLevel = false;

	private static TitanDebugger debuger;


	public void Start ()
	{
		Level_Reset_Btn = false;
		debuger = this;
	}
}
