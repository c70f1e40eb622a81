using UnityEngine;

public class HPManager : MonoBehaviour
{

    private static HPManager manager;
    private UISlider slider;


    // Use this for initialization
    void Start ()
    {
        manager = this;
        slider = GetComponent<UISlider>();
    }
    // Update is called once per frame
    void Update ()
    {

    }

    /// <summary>
    /// Does nothing until the slider has been found in Start.
    /// </summary>
    public static void Set(float value )
    {
        if( manager != null && manager.slider != null ){
            manager.slider.value = value;
        }
    }
}
