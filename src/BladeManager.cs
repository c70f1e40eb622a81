/*
 * Tracks the player's remaining blades and shows the current blade's condition as five pips. Start
 * caches this component in a static field and reads the equipped blade type and its stored count.
 * Set does nothing until Start has run; it turns a 0–1 level into visible pips, the attack
 * multiplier and the availability flags, and warns once when the level reaches zero. changeBlade
 * spends one stored blade, saves the count and refills the level through Set.
 */
using UnityEngine;

public class BladeManager : MonoBehaviour
{

    private static BladeManager manager;
    private UISlider slider;

    public static bool isBladeAvailable;
    public static bool isBladeChangable;

    public static float bladeAttackMultiplier;

    private static bool warningAlreadyShown;
    public  static int  bladenum;
    /// <summary>
    /// Index into the server player's blades array, so bladenum is the count stored for the
    /// equipped blade type.
    /// </summary>
    private static int  bladetype;
    // Use this for initialization
    void Start ()
    {
        manager = this;
        slider = GetComponent<UISlider>();
        BladeManager.warningAlreadyShown = false;
        bladeAttackMultiplier            = 1f;

        bladetype = BladeParams.myBlade().id;
        bladenum = Server.Player.myPlayer().blades[bladetype];
    }
    // Update is called once per frame
    void Update ()
    {

    }

    public static void Set(float value )
    {
        if( manager == null ){ return; }

        float[] a;
        // Each 0.2 band lights one more pip: a value of 0.5 falls in (0.4, 0.6] and gives
        // {1,1,1,0,0}, three pips. At or below zero, all five pips are hidden and attack drops to
        // 0.3.
        if(value > 0.8f)
        {
            BladeManager.bladeAttackMultiplier = 1f;
            a = new float[]{1,1,1,1,1};
        }
        else if( value > 0.6f )
        {
            BladeManager.bladeAttackMultiplier = 1f;
            a = new float[]{1,1,1,1,0};
        }
        else if( value > 0.4f )
        {
            BladeManager.bladeAttackMultiplier = 1f;
            a = new float[]{1,1,1,0,0};
        }
        else if( value > 0.2f )
        {
            BladeManager.bladeAttackMultiplier = 1f;
            a = new float[]{1,1,0,0,0};
        }
        else if( value > 0.0f )
        {
            BladeManager.bladeAttackMultiplier = 1f;
            a = new float[]{1,0,0,0,0};
        }
       else
        {
            BladeManager.bladeAttackMultiplier = 0.3f;
            a = new float[5];
        }

        for(int i = 0; i < 5; i++)
        {
            // The pips are the children named "0" to "4" under this object.
            Player.findObject(manager.transform,"" + i).GetComponent<UIWidget>().alpha = a[i];
        }

        BladeManager.isBladeAvailable = value > 0.0f;
        // A change needs more than one blade, so with bladenum 1 no change is offered. This flag
        // is set only here, so changeBlade refuses until Set has run at least once.
        BladeManager.isBladeChangable = (bladenum > 1);
        if(!BladeManager.warningAlreadyShown)
        {
            if (!BladeManager.isBladeAvailable)
            {
                if(BladeManager.isBladeChangable)
                {
                    MessageManager.Add(" ",LanguageManager.getString(29),4.0f);
                }
                else
                {
                    MessageManager.Add(" ",LanguageManager.getString(30),4.0f);
                }
                BladeManager.warningAlreadyShown = true;
            }
        }
    }

    public static void changeBlade()
    {
        if(!BladeManager.isBladeChangable) return;
        BladeManager.bladenum -= 1;
        Server.Player pl = Server.Player.myPlayer();
        pl.blades[bladetype] = BladeManager.bladenum;
        pl.saveAsMe();

        //different（反映させたくなかったのでこれがマジでごわす）
        Player.myPlayer.param.bladeLife = 1f;
        BladeManager.Set(1f);
        // Cleared after Set(1f), so the next time the level reaches zero the warning shows again.
        BladeManager.warningAlreadyShown = false;
    }
}
