/*
 * Each frame, chooses the player's looping footstep or swim sound from the ground underfoot and
 * the state's walk sound type. The sound is played through player.soundSync only when its name
 * changes. GroundType exposes the mapped ground name before forest is folded into grass.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour {

    private Player player;

    public static PlayerSound instance;

    public string SoundName;
    private string PrevSoundName;
    public string GroundType;

	// Use this for initialization
	void Start () {
        player = gameObject.GetComponent<Player>();
        instance = this;
	}

    /// <summary>
    /// Updates the name of the sound.
    /// </summary>
    void Update()
    {
        var modifyGroundName = player.GroundName;

        var panel = MapManager.manager.PlayerPanel;
        if (modifyGroundName.StartsWith("road"))
        {
            modifyGroundName = "road";
        }
        else if (modifyGroundName == "Bridge(Clone)")
        {
            modifyGroundName = "way";
        }
        else
        {
            // Ground names other than road and bridge come from the current map panel: SubMesh
            // selects its other material, and anything else selects its main material.
            modifyGroundName = modifyGroundName == "SubMesh" ? panel.otherMaterialName : panel.mainMaterialName;
        }

        GroundType = modifyGroundName;
        if (modifyGroundName == "forest")
        {
            modifyGroundName = "grass";
        }

        if (player.state.WalkSndType == PlayerState.WALK_SND_TYPE_NONE)
        {

            if (player.soundSync.isBGMPlaying)
            {
                player.soundSync.StopBGM();
            }
            SoundName = string.Empty;
        }
        else if (player.state.WalkSndType != PlayerState.WALK_SND_TYPE_NONE)
        {
            if (player.state.WalkSndType == PlayerState.WALK_SND_TYPE_SWIM)
            {
                SoundName = "swim";
            }
            else if (player.state.WalkSndType == PlayerState.WALK_SND_TYPE_WALK_ROOF || player.state.WalkSndType == PlayerState.WALK_SND_TYPE_WALK_WAY)
            {
                // Example: ground road_2 with a walk-on-way type gives walk_road. Any other moving
                // type on the same ground gives run_road.
                SoundName = "walk_" + modifyGroundName;
            }
            else
            {
                SoundName = "run_" + modifyGroundName;
            }

            if (PrevSoundName != SoundName)
            {
                player.soundSync.Play(SoundName, true);
            }
        }
        // Stored every frame, including the empty name after stopping, so the next movement plays
        // its sound again.
        PrevSoundName = SoundName;
    }
}
