/*
 * Builds the location text shown in the "purpose" UI label while no room game is running. Near the
 * circular wall around (3000, 0, 3000), the text is the wall name with an eight-way direction or a
 * gate name. Otherwise it comes from the player's panel: either a road number, or a region name
 * from a per-language text asset with a ground-type suffix. That region name is then followed by a
 * river name when a river is within 400 units, or by an eight-way direction from the region
 * center. Start fills the direction and region tables and sets the static instance that RegionName
 * reads.
 */
using UnityEngine;

public class RegionNamesManager : MonoBehaviour {
    public const float REFLESH_TIME = 1.0f;
    public const float DIST_WALL_AROUND = 300f;
    public const int WALL_GATE_WIDTH = 128;

    public string now_region;
    public int now_index;

    static string[] eightNames, regionNames;


    public static string RegionName {
        get { return instance.now_region; }
    }
    void Start() {
        // Indices step 45° counter-clockwise from +X: even indices hold strings 267, 268, 269 and
        // 270, and odd indices join their two neighbours, matching GetDirection's eight-way
        // rounding.
        eightNames = new string[] {
            LanguageManager.getString(267), 
            LanguageManager.getString(268) + LanguageManager.getString(267), 
            LanguageManager.getString(268), 
            LanguageManager.getString(268) + LanguageManager.getString(269), 
            LanguageManager.getString(269), 
            LanguageManager.getString(270) + LanguageManager.getString(269), 
            LanguageManager.getString(270), 
            LanguageManager.getString(270) + LanguageManager.getString(267) };

        // One region name per line of the language's text asset, indexed by panel region ids.
        regionNames = ScreenUtil.sepalateByEnter(((TextAsset)Object.Instantiate(Resources.Load(
            "Outdoor/names/region_names_" +
                LanguageManager.LANG_NAMES[LanguageManager.nowLanguage]))).text);
        instance = this;
    }



    public enum DirectionType {
        None, Four, Eight
    }

    void Update() {
        if (OutdoorGameManager.isRoomGameStarted) {
            return;
        }
        // The label gets the value built on the previous frame, since now_region is cleared and
        // rebuilt below.
        GameObject.Find("purpose").GetComponent<UILabel>().text = now_region;
        Vector3 camPos = Camera.main.transform.position;
        now_region = string.Empty;
        Vector3 wallCenter = new Vector3(3000f, 0, 3000f);
        // Any camera position less than 10300 units from the wall center takes this branch.
        if ((camPos - wallCenter).magnitude < 10000f + DIST_WALL_AROUND) {
            var data = GetDirectionalName(LanguageManager.getString(272), camPos, wallCenter, DirectionType.Eight);
            // gateWidth measures the angle in π/256 steps, so a quarter turn is 128 and gates
            // match only within half a step of an axis. rad = π/2 gives 128, the special gate
            // string 273. rad = -π/2 gives -128, and (-1 + 4) % 4 = 3 picks string 270; the +4
            // keeps negative quotients in range.
            int gateWidth = Mathf.RoundToInt(data.rad / (Mathf.PI / 256f));
            if (gateWidth % WALL_GATE_WIDTH == 0) {
                if (gateWidth / WALL_GATE_WIDTH == 1) {
                    now_region = data.RegionName + "/" + LanguageManager.getString(273);
                } else {
                    now_region = data.RegionName + "/" + LanguageManager.getString(267 + (gateWidth / WALL_GATE_WIDTH + 4) % 4) + LanguageManager.getString(274);
                }
            } else {
                now_region = data.name;
            }
            return;
        }
        Panel playerPanel = MapManager.manager.PlayerPanel;
        if (Player.myPlayer == null || playerPanel == null) return;
        // road name trimming
        if (Player.myPlayer.GroundName.StartsWith("road_")) {
            // Road ids follow "road_" and are shown one-based: "road_4" becomes 5 followed by
            // string 278.
            int roadId = int.Parse(Player.myPlayer.GroundName.Replace("road_", string.Empty));
            now_region = (roadId + 1) + LanguageManager.getString(278);
            return;
        }
        int regionId; string materialName; Vector3 regionCenter;
        // check which type of region is there in
        if (Player.myPlayer.GroundName.Contains("SubMesh")) {
            // sub region
            regionId = playerPanel.SubRegionId;
            materialName = playerPanel.otherMaterialName;
            regionCenter = playerPanel.SubRegionCenter;
        } else {
            // main region
            regionId = playerPanel.RegionId;
            materialName = playerPanel.mainMaterialName;
            regionCenter = playerPanel.RegionCenter;
        }
        // regionId must be a valid line index of the loaded names file.
        string regionName = regionNames[regionId];

        // add ground type if needed
        if (materialName == "grass") {
            regionName += LanguageManager.getString(279);
        }
        if (materialName == "forest") {
            regionName += LanguageManager.getString(280);
        }
        if (materialName == "sand") {
            regionName += LanguageManager.getString(281);
        }
        if (materialName == "stone") {
            regionName += LanguageManager.getString(282);
        }

        // decide river or normal
        if (WaterScript.instance.MinRiverDistance < 400) {
            now_region = regionNames[playerPanel.riverId] + 
                LanguageManager.getString(283) + "/" + regionName;
        } else { // add direction
            var data = GetDirectionalName(regionName, camPos, regionCenter, DirectionType.Eight);
            now_region = data.name;
        }

    }

    public class RegionData {
        public string name;
        public string RegionName, DirectionalName;
        public float distance;
        public float rad;
    }
    /// <summary>
    /// rad is the XZ angle from tarPos to myPos, within (-π/2, 3π/2) before GetDirection wraps it.
    /// name becomes "region/direction" unless the direction is empty.
    /// </summary>
    public static RegionData GetDirectionalName(string name, Vector3 myPos, Vector3 tarPos, DirectionType type) {
        var offsetVec = (myPos - tarPos);
        var rad = Mathf.Atan(offsetVec.z / offsetVec.x) +
            (offsetVec.x < 0 ? Mathf.PI : 0);
        RegionData ret = new RegionData();
        ret.distance = offsetVec.magnitude;
        ret.rad = rad;
        ret.RegionName = name;
        ret.name = name;
        ret.DirectionalName = RegionNamesManager.GetDirection(rad, type);
        if (ret.DirectionalName != string.Empty)
            ret.name = ret.RegionName + "/" + ret.DirectionalName;
        return ret;
    }

    private static string GetDirection(float rad, DirectionType type) {
        // Wraps negative angles up by 2π so rounding starts from zero.
        for (; rad < 0; rad += Mathf.PI * 2);
        if (type == DirectionType.None) {
            return string.Empty;
        }
        if (type == DirectionType.Four) {
            // Rounding to the nearest quarter turn and taking % 4 folds angles near a full turn
            // back to 0; for example rad = 1.9π gives 3.8, which rounds to 4 and becomes 0.
            int index = Mathf.RoundToInt(rad / (Mathf.PI / 2)) % 4;
            return LanguageManager.getString(267 + index) + LanguageManager.getString(271);
        } else if (type == DirectionType.Eight) {
            // For example, rad = 0.9π gives 3.6, which rounds to 4.
            int index = Mathf.RoundToInt(rad / (Mathf.PI / 4)) % 8;
            try {
                return eightNames[index] + LanguageManager.getString(271);
            } catch (System.IndexOutOfRangeException) {
                Debug.LogWarning("Region Name Is Out Of Range (index:" + index + " / max:" + eightNames.Length + ")");
                return string.Empty;
            }
        }
        return string.Empty;
    }

    private static RegionNamesManager instance;
}
