/*
 * Drives a box model with a separate lid child. Start caches the lid, the original body materials
 * and the sparkle emitters, and turns the emitters off. Shrink squeezes the box, then calls back
 * and plays a bounce. Open fades the box while it swings the lid toward -180 degrees, and Close
 * resets both at once. The Turn methods put one material on both body and lid, and TurnDefault
 * restores the cached set. All of them rely on Start having run first.
 */
using UnityEngine;

public class TreasureBox : MonoBehaviour {
    /*
     * It is Box object
     */

    GameObject top;
    ListX<Material> defaultMaterials;
    public Material blackMaterial;
    public Material whiteMaterial;
    public Material goldMaterial;
    public Material silverMaterial;
    public ListX<GameObject> Sparkles;   // particle Emittors

    // Use this for initialization
    void Start()
    {
        top = transform.FindChild("box_top").gameObject;
        // Cached before any Turn call, so TurnDefault can bring back these materials later.
        defaultMaterials = GetComponent<Renderer>().materials.ToListX();
        // Treats each direct child of Sparkle as an emitter; this replaces any list assigned in
        // the inspector.
        Sparkles = transform.FindChild("Sparkle").gameObject.Children();
        StopSparkle();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartSparkle()
    {
        Sparkles.ForEach(g => {
            g.GetComponent<ParticleEmitter>().emit = true;
        });
    }

    public void StopSparkle()
    {
        Sparkles.ForEach(g => {
            g.GetComponent<ParticleEmitter>().emit = false;
        });
    }

    public void Shrink(System.Action callback, float shrinkTime = 0.4f, float shrinkMagnitude = 0.4f, float bounceTime = 1.0f)
    {
        // Reads the scale once so both phases work from the starting size; the x component sets
        // all three axes.
        float raw = transform.localScale.x;
        CyclicTimer.setCyclicTimer(shrinkTime, t =>
        {
            float rate = TimeDutaion.Get(t, shrinkTime, "DecreasingCurve");
            // With shrinkMagnitude 0.4, rate 0 gives full size, and rate 1 gives 1 - 0.6 × 1 = 0.4
            // of it.
            transform.localScale = Vector3.one * (1 - (1 - shrinkMagnitude) * rate) * raw;
        });

        // Starts when the squeeze timer ends; the bounce uses the curve's value directly as a size
        // factor on raw.
        SimpleTimer.setTimer(shrinkTime, () =>
        {
            callback();
            CyclicTimer.setCyclicTimer(bounceTime, t =>
            {
                float rate = TimeDutaion.Get(t, bounceTime, "Shake");
                transform.localScale = Vector3.one * rate * raw;
            });
        });
    }

    public void Open(float interval = 2)
    {
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", interval));

        CyclicTimer.setCyclicTimer(interval, t =>
        {
            // Exponential ease: at half the interval rate is 1 - e^-3 ≈ 0.95, and at the end about
            // 0.998, so the lid almost reaches -180 degrees.
            float rate = 1 - Mathf.Exp(-6 * t /interval);
            top.transform.localRotation = Quaternion.Euler(-180 * rate, 0, 0);
        }); 
    }

    public void Close()
    {
        // A time of 0 makes the box opaque at once, undoing Open's fade.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "time", 0));
        top.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void TurnBlack()
    {
        GetComponent<Renderer>().materials = new[] { blackMaterial };
        top.GetComponent<Renderer>().materials = new[] { blackMaterial };
    }

    public void TurnSilver()
    {
        GetComponent<Renderer>().materials = new[] { silverMaterial };
        top.GetComponent<Renderer>().materials = new[] { silverMaterial };
    }

    public void TurnWhite()
    {
        GetComponent<Renderer>().materials = new[] { whiteMaterial };
        top.GetComponent<Renderer>().materials = new[] { whiteMaterial };
    }

    public void TurnGold()
    {
        GetComponent<Renderer>().materials = new[] { goldMaterial };
        top.GetComponent<Renderer>().materials = new[] { goldMaterial };
    }

    public void TurnDefault()
    {
        // The lid also receives the body's cached materials, each call as a new array.
        GetComponent<Renderer>().materials = defaultMaterials.ToArray();
        top.GetComponent<Renderer>().materials = defaultMaterials.ToArray();
    }
}
