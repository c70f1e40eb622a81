/// <summary>
/// The player's stats during a battle: the equipment's stats plus what the battle changes, the
/// hit points, the blade's wear and the awake skill.
/// </summary>
public class LivePlayerParameter : PlayerParameters
{
	public static float AWAKE_ATTACK_RATE = 2f;

	public float hp;
	public float bladeLife;
	public bool isNoDamage;

	public LivePlayerParameter (PlayerParameters param) : base (param)
	{
	}

	public void initialize ()
	{
		hp = life;
		bladeLife = 1f;
		isNoDamage = false;
	}

	/// <summary>
	/// While the awake skill lasts the player takes no damage and hits harder. Ending a skill
	/// that never set it (the characters with their own skills) changes nothing.
	/// </summary>
	public void setSkillEnable (bool enable)
	{
		if (enable == isNoDamage) {
			return;
		}
		isNoDamage = enable;
		attackPoint = enable ? attackPoint * AWAKE_ATTACK_RATE : attackPoint / AWAKE_ATTACK_RATE;
	}
}
