using UnityEngine;
using System.Linq;

public class UIDebugger : MonoBehaviour {

    public string GUILD_or_BATTLE_or_FREE = "FREE";
    public int YourTeamTitanNum = 1;
    public int AnotherTeamTitanNum = 0;

    public int LevelBand;
    public string MyRoomId;

    void Start () {
	       
	}
	
	void Update () {
        if (Input.GetKeyDown("r")) {
            string titan = "{\"titanId\":\"ItEIOBz60expu9Rz9vFVqpPIPswxNJ\",\"titanPrefabName\":\"kyojin_richard\",\"lv\":13,\"score\":1300,\"userId\":\"SampleUserId000000000000000000000000000000000000000000000000\",\"name\":\"リチャード\",\"englishName\":\"Richard\"}";
            string roommodel1 = "{\"id\":\"zUSKanwuvCRjHjwhli9b\",\"name\":\"" +GUILD_or_BATTLE_or_FREE+"デバグ\",\"maxMemberNum\":10,\"masterId\":\""+GuildAccount.PlayerId+"\",\"mode\":\""+GUILD_or_BATTLE_or_FREE+"\",\"timeLimitSec\":120,\"startTime\":1424663162,\"teams\":[{\"id\":\"1\",\"titans\":[";
            string roommodel2 = "],\"members\":[\"" + GuildAccount.PlayerId + "\"],\"guildId\":\"MyfJqiT4ncF60tgaA3Cgkhc8eyvq88\",\"newRating\":null,\"oldRating\":null},{\"id\":\"2\",\"titans\":[";
            string roommodel3 = "],\"members\":[\"someone\"],\"guildId\":\"orA4sJFclbyTxXiCGltnx6xeUUwatW\",\"newRating\":null,\"oldRating\":null}]}";
            string roommodel = roommodel1 + 
                IntExtensions.To(0, YourTeamTitanNum-1)
                .Map(i => titan)
                .Join(",")+roommodel2+
                IntExtensions.To(0, AnotherTeamTitanNum - 1)
                .Map(i => titan)
                .Join(",")+roommodel3;
            
            Debug.Log(roommodel);

            var roomdata = KSParser.Parse(roommodel).ToObject<MMORoom>();
            OutdoorResult.UIDebug(roomdata);
        }
        if (Input.GetKeyDown("i")) {
            DroppedItemManager.Instantiate(1, Camera.main.transform.position);
        }

        // Any exception, for example before the manager or player panel exists, leaves LevelBand
        // at its last value.
        try {
            LevelBand = MapManager.manager.PlayerPanel.levelBand;
        } catch { }

        if (MMONetwork.Room != null) {
            MyRoomId = MMONetwork.Room.id;
        } else {
            MyRoomId = "None";
        }
	}
}
