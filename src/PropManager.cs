/*
 * Streams static props in and out of the scene by distance from the camera. PropModel stores a
 * prefab name, position, seed and rotation, and builds a Prop placed on a panel's mesh; Prop holds
 * the instantiated GameObject and its load and unload radii. Start registers four gate props and
 * launches CheckPropCoroutine, which loops forever over the static props list. It instantiates
 * untracked props within MinDistance and destroys tracked ones beyond MaxDistance, yielding frames
 * to spread the work. Update refreshes CameraPosition, which the coroutine uses for its range
 * count.
 */
using UnityEngine;
using System.Collections;
using System;


public class PropManager : MonoBehaviour {

    public const float IN_DISTANCE = 500f;
    public const float OUT_DISTANCE = 500f;
    public const float SIGHT_MIN_DISTANCE = 200;
    public static PropManager manager;

    public class PropModel {
        public const int RockVariationNum = 3;
        public string PrefabName;
        public int randomSeed;

        public Vector2 position;
        public Prop prop;
        public Quaternion rotation;

        public PropModel(string prefabName, Vector2 pos, int randomValue) {
            PrefabName = prefabName;
            position = pos;
            randomSeed = randomValue;
            rotation = Quaternion.identity;
        }
        public PropModel(string prefabName, Vector2 pos, int randomValue, Quaternion rotation) {
            PrefabName = prefabName;
            position = pos;
            randomSeed = randomValue;
            this.rotation = rotation;
        }

        /// <summary>
        /// Rock prefabs get a variant suffix from the seed; for example seed 7 selects "_1", since
        /// 7 % 3 = 1. Passing a System.Random replaces the stored rotation with a random yaw. The
        /// built Prop is also kept in prop.
        /// </summary>
        public Prop Make(Panel p, System.Random random = null) {
            string prefab = this.PrefabName;
            if (this.PrefabName.Contains("Rock")) {
                prefab = this.PrefabName + "_" + randomSeed % RockVariationNum;
            }
            Quaternion r = rotation;
            if (random != null) {
                r = Quaternion.Euler(0, 360.0f * RandomValue(random), 0); 
            }
            var made = new Prop(prefab, CreatePolygon.GetMeshPosition(p, ScreenUtil.ConvertVec(position), 0), r, p.meshPanel.name);
            prop = made;
            return made;
        }

        private float RandomValue(System.Random r) {
            // Scales Next(), a non-negative int below Int32.MaxValue, to roughly the 0 to 1 range.
            return r.Next() / (float)Int32.MaxValue;
        }
    }
    public class Prop {
        public GameObject gameObject;
        public string PrefabName;
        public Vector3 position;
        public Quaternion rotation;
        public string name;

        /// <summary>
        /// Both radii default to 500, so a prop loads inside 500 units and unloads once beyond 500.
        /// </summary>
        public float MinDistance = IN_DISTANCE;
        public float MaxDistance = OUT_DISTANCE;


        public Prop(string prefabName, Vector3 position, Quaternion rotation, string name) {
            this.PrefabName = prefabName;
            this.position = position;
            this.rotation = rotation;
            this.name = name;
        }

        public float DistanceFromCamera {
            get { return (Camera.main.transform.position - position).magnitude; }
        }

        public float Angle {
            get {
                Vector3 cameraToProp = (position - Camera.main.transform.position).normalized;
                // Heading of the camera-to-prop direction in the XZ plane. Atan of z/x covers only
                // half a turn, so π is added for negative x; the loop below then wraps negatives
                // up by 2π. For example, x = -1, z = -1 gives π/4 + π = 5π/4.
                float rad = Mathf.Atan(cameraToProp.z / cameraToProp.x) + (cameraToProp.x < 0 ? Mathf.PI : 0);

                for (; rad < 0; rad += Mathf.PI * 2) {

                }
                return rad;
            }
        }
    }
    /// <summary>
    /// props holds every known prop and now holds the subset whose GameObject currently exists;
    /// both are static and recreated by Start.
    /// </summary>
    public static ListX<Prop> props;
    private static ListX<Prop> now;
    public Vector3 CameraPosition;

    void Start() {
        PropManager.manager = this;
        props = new ListX<Prop>();
        now = new ListX<Prop>();

        // Four gates at 90° steps, 10000 units from (3000, 0, 3000); for example i = 1 gives about
        // (3000, 0, 13000) with yaw -90.
        for (int i = 0; i < 4; i++) {
            Vector3 pos = new Vector3(Mathf.Cos(Mathf.PI / 2 * i), 0, Mathf.Sin(Mathf.PI / 2 * i));
            Prop p = new Prop("Outdoor/Gate", new Vector3(3000, 0, 3000) + pos * 10000, Quaternion.Euler(0, -i * 90, 0), "Gate");
            props.Add(p);
        }

        CameraPosition = Camera.main.transform.position;
        StartCoroutine("CheckPropCoroutine");
    }

    void Update() {
        CameraPosition = Camera.main.transform.position;
    }

    /// <summary>
    /// Orders by distance from the camera, nearest first when isAsc and farthest first otherwise.
    /// </summary>
    void SortDistance(ListX<Prop> ps, bool isAsc = true) {
        ps.Sort((Prop m, Prop n) => {
            if (isAsc) {
                return (m.DistanceFromCamera - n.DistanceFromCamera < 0) ? -1 : 1;
            } else {
                return (m.DistanceFromCamera - n.DistanceFromCamera < 0) ? 1 : -1;
            }
        });
    }

    /// <summary>
    /// The coroutine yields a frame once more than this many list entries have been checked.
    /// </summary>
    public const int processMax = 50;
    public int debug_now_count, debug_max_range_count;

    /// <summary>
    /// Each pass yields a frame after every instantiate or destroy, so at most one prop loads or
    /// unloads per frame. processed carries over from the load pass into the unload pass and is
    /// cleared once per cycle.
    /// </summary>
    public System.Collections.IEnumerator CheckPropCoroutine() {
        int processed = 0, instanciated = 0;
        while (true) {
            int beforeCount = now.Count;
            int max_range = 0;

            for (int i = 0; i < props.Count; i++) {
                if (i >= props.Count) {
                    continue;
                }
                Prop p = props[i];
                // max_range counts props within MaxDistance of the cached camera position; loading
                // additionally requires being untracked and within MinDistance of the live camera.
                if ((CameraPosition - p.position).magnitude < p.MaxDistance) {
                    max_range++;
                    if (!now.Contains(p) && p.DistanceFromCamera < p.MinDistance) {
                        p.gameObject = (GameObject)GameObject.Instantiate(Resources.Load(p.PrefabName), p.position, p.rotation);
                        p.gameObject.transform.parent = this.transform;
                        p.gameObject.isStatic = true;
                        p.gameObject.name = p.name;
                        now.Add(p);
                        yield return null;
                    }
                }

                processed++;

                if (processed > PropManager.processMax) {
                    yield return null;
                    processed = 0;
                }
            }
            yield return null;

            for (int i = 0; i < props.Count; i++) {
                if (i >= props.Count) {
                    continue;
                }
                Prop p = props[i];
                // Unload pass: tracked props farther than MaxDistance are destroyed and dropped
                // from now so they can load again later.
                if (now.Contains(p) && p.DistanceFromCamera > p.MaxDistance) {
                    GameObject.Destroy(p.gameObject);
                    now.Remove(p);
                    yield return null;
                }

                processed++;

                if (processed > PropManager.processMax) {
                    yield return null;
                    processed = 0;
                }
            }
            yield return null;

            processed = 0;

            // Exposes the last cycle's counts as public fields for inspection.
            debug_max_range_count = max_range;
            debug_now_count = now.Count;

            yield return null;
        }
    }

}
