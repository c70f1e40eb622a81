/*
 * Fills a skill gauge over time and raises the static isSkillable flag when it is full. For
 * characters other than ids 2, 6 and 8, Update sets value from the time since charging started, so
 * the gauge fills after 50 seconds. refleshGage clamps the value, shrinks the mask height by the
 * filled share and shows a ready message once per charge. onSkillUse empties the gauge and stops
 * charging until onSkillDismissed restarts the clock.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour
{

    public static SkillManager manager;
    public static bool isSkillable; // skill登録可能
    private UIStretch gage;
    private float chargeStartedTime;
    public static Vector2 maxSize;
    public float value = 0f;
    public bool isEnableSkill;

    private bool isAlreadyShowMessage;

    // Use this for initialization
    void Start ()
    {
        this.isAlreadyShowMessage = false;
        manager = this;
        gage    = GetComponent<UIStretch>();
        chargeStartedTime = Time.time;
        value = 0f;
        SkillManager.isSkillable = false;
        this.isEnableSkill = true;
    }
    // Update is called once per frame
    void Update ()
    {
        if (!this.isEnableSkill) {
            return;
        }

        if( Player.myPlayer == null ){ return; }

        // Skill chargeing
        // 尖突だけ処理が違う
        if( Player.myPlayer.param.character.id == 6
            || Player.myPlayer.param.character.id == 8)
        {
            // Ids 6 and 8 leave the gauge untouched. Id 2 only redraws whatever value already
            // holds, since this method never advances it for that id.
            return;
        }
        else if ( Player.myPlayer.param.character.id == 2){
            if (OnlineManager.isMMOMode) { return; }
            this.refleshGage();
        }else{
            if(chargeStartedTime > -1f){
                // After 25 s the value is 0.5. Charging stays stopped while chargeStartedTime
                // holds the −2 set by onSkillUse.
                value = (Time.time - chargeStartedTime)*0.02f;
            }        
            this.refleshGage();
        }
    }

    private void refleshGage()
    {
        if (this.value > 1f) {
            this.value = 1f;
        }
        
        if (this.value == 1f) {
            SkillManager.isSkillable = true;
        }

        // maxSize comes from UpperGageScript; at a value of 0.5 the mask covers half its full
        // height.
        gage.relativeSize = new Vector2(
            SkillManager.maxSize.x,
            SkillManager.maxSize.y * (1-this.value)
        );

        if (Player.myPlayer != null
            && !this.isAlreadyShowMessage
            && SkillManager.isSkillable
            && Player.myPlayer.param.character.id != 2) {
            MessageManager.Add(" ",LanguageManager.getString(32),3f);
            this.isAlreadyShowMessage = true;
        }
    }

    // don't call these methods by other classes.
    public void onSkillUse(){
        SkillManager.isSkillable = false;
        value  = 0f;
        chargeStartedTime = -2f;
        this.isAlreadyShowMessage = false;
    }

    public void onSkillDismissed(){
        chargeStartedTime = Time.time;
    }
}
