/*
 * Builds a table of titan spawn settings for the level bands from ListX.FromTo(0, 31) and writes
 * it to the Unity log on Start. Each band splits into a slope (band / 4) and a ground type (band %
 * 4). From that pair the builders derive a level range and a spawn ratio for five titans. Ranges
 * start from DefaultRange and are then shifted and scaled per titan. Ratios are filled in
 * afterwards so that they sum to 1.
 */
using UnityEngine;
using System;
using System.Reflection;
using static KSParser;

public class LevelBandMaker : MonoBehaviour
{            
    // Use this for initialization
    void Start()
    {
        ListX<Titans> titansList =
            ListX<int>.FromTo (0, 31)
                .Map(levelBand => TitansFromLevelBand(levelBand));
        Debug.Log (titansList.Map (l => l.ToDebugString( false )).Join ("\n"));
        // The sort key is groundType * 1000 + slope, so rows group by ground type and then rise by
        // slope; band 9 (slope 2, Rock) gets key 1002.
        Debug.Log (titansList.SortBy ((a,b) => (int)(Get(a.levelBand).Item2)*1000 + Get(a.levelBand).Item1 - ((int)(Get(b.levelBand).Item2)*1000 + Get(b.levelBand).Item1))
            .Map (l => l.ToDebugString( true )).Join ("\n"));
        Debug.Log (PSArray.ParseObj (titansList.ToArray ()).ToJsonString());
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Female, Tommy and Gordon get a share only when their ground and slope conditions hold, and
    /// otherwise keep the default 0; Louie and Richard split the remainder. Band 9 (slope 2, Rock):
    /// Tommy 0.12, Gordon 0.12, remainder 0.76, Louie 0.76 × 0.385 = 0.2926, Richard 0.4674.
    /// </summary>
    private Titans TitansFromLevelBand(int levelBand)
    {
        Titans titans = new Titans ();
        titans.levelBand = levelBand;
        titans.richard   = RichardFromLevelBand (levelBand);        
        titans.louie     = LouieFromLevelBand (levelBand);        
        titans.gordon    = GordonFromLevelBand (levelBand);     
        titans.tommy     = TommyFromLevelBand (levelBand);
        titans.female    = FemaleFromLevelBand (levelBand);
        var g = Get (levelBand);
        var slope = g.Item1;
        var groundType = g.Item2;
        if (slope  > 2 && groundType == GroundType.Forest) {
            titans.female.ratio = 0.01f + 0.005f * slope;
        }
        if (slope > 1 && groundType != GroundType.Grass) {
            titans.tommy.ratio = 0.06f * slope;
        }
        if (groundType == GroundType.Rock || groundType == GroundType.Sand) {
            titans.gordon.ratio = 0.06f * slope;            
        }
        // Louie's fraction of the remainder is 0.295 at slope 0 and grows by 0.045 per slope step.
        var louieRatio = (slope + 1) * 0.045f + 0.25f;
        var res = 1f - (titans.female.ratio + titans.tommy.ratio + titans.gordon.ratio);
        titans.louie.ratio = res * louieRatio;
        titans.richard.ratio = res * (1f - louieRatio);
        return titans;
    }

    private Titan RichardFromLevelBand(int levelBand)
    {
        Titan t = new Titan ();
        var g = Get (levelBand);
        var slope = g.Item1;
        t.levelRange    = DefaultRange (levelBand);
        return t;
    }
    private Titan LouieFromLevelBand(int levelBand)
    {
        Titan t = new Titan ();
        var g = Get (levelBand);
        var slope = g.Item1;
        // The range is shifted up 2.4 levels per slope step, then widened 1.5 times around its new
        // center.
        t.levelRange    = DefaultRange (levelBand).Slide(2.4f  * slope).Magnify(1.5f);
        return t;
    }
    private Titan GordonFromLevelBand(int levelBand)
    {
        Titan t = new Titan ();
        var g = Get (levelBand);
        var slope = g.Item1;
        // Slope 1: the default 24–32 is slid by 4 to 28–36, then scaled by 0.6 around 32 to
        // 29.6–34.4, which rounds to 30–34.
        t.levelRange    = DefaultRange (levelBand).Slide(4  * slope).Magnify(0.6f);
        return t;
    }
    private Titan TommyFromLevelBand(int levelBand)
    {
        Titan t = new Titan();
        var g = Get(levelBand);
        var slope = g.Item1;
        t.levelRange = DefaultRange(levelBand).Slide(4 * slope).Magnify(1.2f);
        return t;
    }
    private Titan FemaleFromLevelBand(int levelBand)
    {
        Titan t = new Titan();
        var g = Get(levelBand);
        var slope = g.Item1;
        t.levelRange = DefaultRange(levelBand);
        return t;
    }
    /// <summary>
    /// Width is always odd and the center is whole, so both ends fall on .5 and Mathf.RoundToInt
    /// rounds them to the even integer. Slope 1 gives center 28 and width 9, so the ends 23.5 and
    /// 32.5 become the range 24–32.
    /// </summary>
    private Range DefaultRange(int levelBand){
        var g = Get(levelBand);
        float center = g.Item1 * 15 + 13;
        float width =  6 * g.Item1 + 3;
        return Range.Center (center, width);
    }
    /// <summary>
    /// Band 9 gives (2, Rock): the quotient and the remainder by 4.
    /// </summary>
    static Tuple<int, GroundType> Get(int levelBand){
        return new Tuple<int,GroundType> (levelBand / 4, (GroundType)(levelBand % 4));
    }
    /// <summary>
    /// Indexed by the GroundType value, so its order must match the enum.
    /// </summary>
    static string[] groundName = new string[]{ "Forest", "Rock", "Sand", "Grass" };

    private enum GroundType : int{
        Forest = 0,
        Rock = 1,
        Sand = 2,
        Grass = 3,
    }
    private class Titans{
        public int levelBand{ get; set; }
        public Titan richard{ get; set; }
        public Titan louie{ get; set; }
        public Titan gordon{ get; set; }
        public Titan tommy{ get; set; }
        public Titan female { get; set; }
        /// <summary>
        /// Uses reflection to list every Titan-typed property with its padded name, its range and
        /// its ratio as a rounded percentage. isGroundType swaps the band-number prefix for the
        /// ground name and slope.
        /// </summary>
        public string ToDebugString(bool isGroundType){            
            var titanStrs = new ListX<string> ();
            var props = GetType ().GetProperties ();
            foreach (var p in props) {
                if (p.PropertyType == typeof (Titan)) {
                    var titan = (Titan)p.GetValue (this, null);
                    titanStrs.Add (sp(p.Name, 8) + "(" + sp(titan.levelRange.from, 3) + "-" + sp(titan.levelRange.to, 3) + ") " + sp(Mathf.RoundToInt(titan.ratio * 100), 3) + "%" );
                }
            }
            var g = Get (levelBand);
            if (isGroundType)
                return " " + sp (groundName [(int)g.Item2], 6) + " Lv." + sp (g.Item1, 2) + " : " + titanStrs.Join (" , ");
            else
                return " LvBand." + sp(levelBand, 2) + " : " + titanStrs.Join (" , ");
        }
    }
    private class Titan{
        public float ratio { get; set; }
        public Range levelRange{ get; set; }
    }
    private class Range{

        public Range(){
        }
        public Range(Range r){
            from = r.from;
            to = r.to;
        }
        public int from{ get; set; }
        public int to{ get; set; }
        /// <summary>
        /// Computed as a float, so 24–31 gives 27.5.
        /// </summary>
        public float center{ get {return ((float)from + to) / 2; } }

        public static Range Make(int from, int to){
            return new Range () { from = from, to = to };
        }
        public static Range Center(float center, float width){
            return Make ( 
                Mathf.RoundToInt (center - width / 2),
                Mathf.RoundToInt (center + width / 2));
        }
        /// <summary>
        /// Slide and Magnify work on a copy and leave this range unchanged.
        /// </summary>
        public Range Slide(float magnitude){
            var range = new Range (this);
            range.to = Mathf.RoundToInt (range.to + magnitude);
            range.from = Mathf.RoundToInt (range.from + magnitude);
            return range;
        }
        public Range Magnify(float magnitude){
            var newRange = new Range (this);
            // Each end's distance from the center is scaled by magnitude, and the center stays
            // fixed before rounding.
            var fromDiff = newRange.from - newRange.center;
            var toDiff = newRange.to - newRange.center;
            var newFrom = fromDiff * magnitude + newRange.center;
            var newTo = toDiff * magnitude + newRange.center;
            newRange.from = Mathf.RoundToInt(newFrom);
            newRange.to = Mathf.RoundToInt(newTo);
            return newRange;
        }
    }
    /// <summary>
    /// Left-pads the text with spaces up to length; longer text is returned unchanged, so sp(7, 3)
    /// is two spaces then 7.
    /// </summary>
    static string sp( object str, int length){
        var s = str.ToString ();
        var res = s;
        for (int i = 0; i < length - s.Length; i++) {
            res = " " + res;
        }
        return res;
    }
}
