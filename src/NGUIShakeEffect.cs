/*
 * Squashes and springs a UIButton's width when it is clicked, by animating the relativeSize of a
 * UIStretch on the same object. Start caches the default size and the enlarged size, then hooks
 * Effect onto the button's onClick. Effect only raises isAnimation. Update then advances a timer
 * each frame, maps it through the "Shake" curve of GetTimeDuration, and restores the default size
 * once effectInterval has passed.
 */
using UnityEngine;

public class NGUIShakeEffect : MonoBehaviour
{
	public bool		isAnimation;
	private float	maxButtonScaleX;
	private float	maxButtonScaleY;
	private float	defaultButtonScaleX;
	private float	defaultButtonScaleY;
	private float	timer;
	public float	effectInterval = 0.3f;
	public float	maxButtonScaleMagnification = 1.5f;
	void Start ()
	{
		// check to load UIStretch and UIButton
		if(this.gameObject.GetComponent<UIStretch>() == null)
			Debug.LogError("UIStretch is not attached! - " + this.gameObject.name);
		if(this.gameObject.GetComponent<UIButton>() == null)
			Debug.LogError("UIButton is not attached! - " + this.gameObject.name);
		// The logged checks above do not return, so a missing UIStretch still fails on this read.
		defaultButtonScaleX = this.gameObject.GetComponent<UIStretch>().relativeSize.x;
		defaultButtonScaleY = this.gameObject.GetComponent<UIStretch>().relativeSize.y;
		// With a default width of 0.2 and magnification 1.5, the maximum is 0.3.
		maxButtonScaleX = defaultButtonScaleX * maxButtonScaleMagnification;
		maxButtonScaleY = defaultButtonScaleY * maxButtonScaleMagnification;
		EventDelegate.Add(this.GetComponent<UIButton>().onClick, Effect);
	}
	
	void Update ()
	{
		if(isAnimation)
		{
			timer += Time.deltaTime;
			float calc = GetTimeDuration(timer, effectInterval, "Shake");
			// Only x is animated. A factor of 1 gives the default width and 0 gives the maximum
			// width, and the shake factor can go below 0, so the width overshoots beyond the
			// maximum.
			this.gameObject.GetComponent<UIStretch>().relativeSize.x = maxButtonScaleX - (maxButtonScaleX - defaultButtonScaleX) * calc;
			// The 0.01 margin makes the last frame snap exactly back to the defaults and clears
			// the timer for the next click.
			if(timer > effectInterval - 0.01f)
			{
				this.gameObject.GetComponent<UIStretch>().relativeSize.x = defaultButtonScaleX;
				this.gameObject.GetComponent<UIStretch>().relativeSize.y = defaultButtonScaleY;
				isAnimation = false;
				timer = 0;
			}
		}
	}
	
	void Effect()
	{
		isAnimation = true;
	}
	
	float GetTimeDuration(float time, float duration, string type = "Sin")
	{
		float retValue;
		switch(type)
		{
		case "Sin":
			if(time < duration)
				retValue = Mathf.Sin((Mathf.PI*0.5f)/ duration * time) ;
			else
				retValue = 1;
			break;
		case "Linear":
			if(time < duration)
				retValue = 1f/ duration * time;
			else
				retValue = 1;
			break;
		case "Shake":
			// A damped sine about 1. At time 0, dx1 is -0.275 and the result is about -0.32. At
			// time equal to duration, dx1 is 3.025 and the result is about 1.0002.
			float dx1 = time * 3.3f / duration - 0.275f;
			retValue = Mathf.Exp(-2 * dx1) *  Mathf.Sin(Mathf.PI * dx1) + 1;
			break;
		case "IncreasingCurve":
			retValue = -Mathf.Sqrt(1-Mathf.Pow(time/duration, 2)) + 1;
			break;
		case "DecreasingCurve":
			retValue = Mathf.Sqrt(1 -  Mathf.Pow((time-duration)/ duration, 2));
			break;
		default:
			retValue = 0.0f;
			Debug.LogError("GetTimeDuration does not support type :" + type);
			break;
		}
		return retValue;
	}
}
