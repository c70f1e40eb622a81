/*
 * Animates spheres like a signal meter: they light one at a time, stay lit for one step, then all
 * clear and the cycle repeats. show() instantiates the prefab from Resources.
 */
using UnityEngine;

public class NGUIAntenna : MonoBehaviour
{
    private const string PATH = "Outdoor/Antenna";
    private const float INTERVAL = 0.15f;

    public GameObject[] spheres;

    private float elapsedTime_;
    private int erasingIndex_;

    public static GameObject show()
    {
        return (GameObject)Instantiate(Resources.Load(PATH));
    }

    // Use this for initialization
    void Start()
    {
        erasingIndex_ = 0;
        eraseAllSpheres();
    }

    // Update is called once per frame
    void Update()
    {
        // Steps every 0.15 s. With three spheres, ticks light 0, 1 and 2; the fourth sets -1 with
        // all lit, and the fifth clears them and restarts at 0.
        if (Time.time - elapsedTime_ > INTERVAL)
        {
            if (erasingIndex_ == spheres.Length)
            {
                erasingIndex_ = -1;
            } else if (erasingIndex_ == -1) {
                eraseAllSpheres();
                erasingIndex_ = 0;
            }
            else
            {
                setSphere(erasingIndex_, true);
                erasingIndex_++;
            }
            elapsedTime_ = Time.time;
        }
    }

    private void eraseAllSpheres()
    {
        for (int i = 0; i < spheres.Length; i++)
        {
            setSphere(i, false);
        }
    }

    private void setSphere(int index, bool set)
    {
        spheres[index].SetActive(set);
    }
}
