// Stand-in for NGUI's UICenterOnChild: marks the cell a scroll view centres on.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
