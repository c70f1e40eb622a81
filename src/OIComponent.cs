/*
 * Base UI component; subclasses override the empty Show and Dismiss hooks.
 */
using UnityEngine;

public class OIComponent : MonoBehaviour {

    public virtual void Show()
    {
    }

    public virtual void Dismiss()
    {
    }
}
