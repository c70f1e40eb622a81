using UnityEngine;

/// <summary>
/// The character window of the Ranking scene: the exp the character earned in the mission, and the
/// level and exp it reaches. Each level takes the exp its skill level asks (skillexp_lv), and the level
/// stops at ten times the skill level; MaxFlag tells that it stood there already, SkillFrag that it
/// stands there now and its skill can be raised.
/// </summary>
public class CharacterStateManager : MonoBehaviour {
	public UILabel levelLabel;
	public UILabel expLabel;
	public UILabel friendshipLabel;

	public int newLevel;
	public int newPoint;
	public bool MaxFlag;
	public bool SkillFrag;

	private int gotExp;
	private int prevLevel;
	private int friendship;
	private int expPerLevel;

	public void set(int charaExp, int level, int exp, int friendship){
		CharacterParams chara = CharacterParams.myChara();
		int levelMax = Mathf.Max(chara.skilllevel, 1) * 10;
		expPerLevel = chara.skillexp_lv[Mathf.Max(chara.skilllevel - 1, 0)];
		gotExp = charaExp;
		prevLevel = level;
		this.friendship = friendship;
		newLevel = level;
		newPoint = exp + charaExp;
		while(newLevel < levelMax && newPoint >= expPerLevel){
			newPoint -= expPerLevel;
			newLevel++;
		}
		MaxFlag = level >= levelMax;
		SkillFrag = newLevel >= levelMax && chara.skilllevel < chara.skillexp_lv.Length;
	}

	public void Show(){
		gameObject.SetActive(true);
		levelLabel.text = "" + newLevel;
		expLabel.text = "+" + gotExp + "  " + newPoint + "/" + expPerLevel;
		friendshipLabel.text = "" + friendship;
		if(newLevel > prevLevel){
			NumberAnimation.startAnimation(levelLabel.gameObject, prevLevel, newLevel, 0.5f, 0);
		}
	}

	public void Hide(){
		gameObject.SetActive(false);
	}
}
