// Stand-in for NGUI's UIProgressBar: a bar holding a value from 0 to 1 and an alpha.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}
