/*
 * Keeps the gas supply for the maneuvering gear and drives one slider that shows either gas or
 * horse stamina. Gas is filled to capacity on the first Update that finds a player, drains each
 * frame with smoke emission, and is refilled by charge. Other code reads isVMGAvailable. When gas
 * runs dry, a warning is shown outside tutorial mode and all anchors are detached while dragging.
 */
using UnityEngine;

public class FuelManager : MonoBehaviour {

    private static FuelManager manager;

    public static float gasLeft;
    public static float ROLLING_BOMBE_CONSUME = 15f;

    private UISlider slider;
    private UIWidget widget;

    private bool initialized;

    private static float GasValue {
        get { return gasLeft / Player.myPlayer.param.gasCapacity; }
    }
    public static bool isVMGAvailable {
        get { return GasValue > 0.001f; }
    }

    private bool gasEmptyFlag;

	// Use this for initialization
	void Start ()
    {
        manager = this;
        this.initialized = false;
        slider = GetComponent<UISlider>();
        widget = GetComponent<UIWidget>();
        this.gasEmptyFlag = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Player.myPlayer == null) { return; }

        if (!this.initialized) {
            gasLeft = Player.myPlayer.param.gasCapacity;
            this.initialized = true;
        }

        if (Player.myPlayer.state.SmokeEmittion > 0.01f) {
            // Drain per second is 0.4 × emission ÷ fuelEfficiency, so emission 1 with efficiency 2
            // costs 0.2 gas a second.
            gasLeft -= 0.4f * Player.myPlayer.state.SmokeEmittion / Player.myPlayer.param.fuelEfficiency * Time.deltaTime;
        }

        // gasEmptyFlag holds the previous frame's state, so the warning fires only on the frame
        // the gas turns empty.
        if (!this.gasEmptyFlag && !isVMGAvailable && !GameManager.manager.isTutorial) {
            MessageManager.Add("",LanguageManager.getString(31),5f);
        }

        if (Player.myPlayer.isDragging && !isVMGAvailable) {
            Player.myPlayer.anchorManager.ApartAll();
        }

        this.gasEmptyFlag = !isVMGAvailable;

        if (Player.myPlayer.myHorse != null)
        {
            slider.value = Player.myPlayer.myHorse.staminaLeft;
            this.widget.color = Color.white;
            if (slider.value < 0.2f
                && FingerManager.jogVector.magnitude > Player.myPlayer.myHorse.param.stamina_offset
                && FingerManager.jogVector.y > -0.8f)
            {
                // Green and blue follow |sin(3t)|, so the gauge pulses between white and red while
                // stamina is below 0.2 and the jog is pushed.
                float f = Mathf.Abs(Mathf.Sin(3f * Time.time));
                this.widget.color = new Color(1f, f, f);
            }
        }
        else
        {
            slider.value = GasValue;
            this.widget.color = Color.black;
        }
    }

    public static void charge()
    {
        gasLeft = Player.myPlayer.param.gasCapacity;
        manager.slider.value = 1f;
        Result.lastResult.bombe++;
    }

}
