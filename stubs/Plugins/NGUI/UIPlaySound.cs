// Stand-in for NGUI's UIPlaySound: a click sound; the stand-in has no audio, so Play only counts.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public int playCount;

	public void Play ()
	{
		playCount++;
	}
}
