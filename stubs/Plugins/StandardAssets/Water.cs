// Stand-in for Unity Standard Assets' Water (Pro water): marks the high-quality water object.
using UnityEngine;

public class Water : MonoBehaviour
{
}
