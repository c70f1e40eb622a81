/*
 * Keeps a window of wall segments near the camera on a circle of radius 10000 centered at (3000,
 * 0, 3000). Start measures one wall prefab's width between its left and right children, splits the
 * circumference into N slots of angle rad, and adds a trigger sphere 30 units larger than the
 * circle. While the player exists and the camera is less than 11000 units from the center, Update
 * finds the camera's slot. It keeps slots within 10 of that slot instantiated as named children
 * and destroys farther ones.
 */
using UnityEngine;

public class WallCreater : MonoBehaviour {
	public const int WALLNUM = 20;
	public float length;
	public int N;
	public float rad;

	public Vector3 center;
	public ListX<GameObject> walls;

	public const float VISIBLE = 1000;

	GameObject wallPrefab;
    public GameObject wallSphere;
	public const float SPHERE_RAD = 30;
	public const float RADIOUS = 10000;
	public const float CENTER_X = 3000	;
	public const float CENTER_Z = 3000;
	public float myRad;
	public int nearestIndex;



	void Start () {
		wallPrefab = (GameObject)Resources.Load("Outdoor/wallPrefab");
		center = new Vector3(CENTER_X,0,CENTER_Z);

		GameObject wall = (GameObject)GameObject.Instantiate(wallPrefab);
		length = (wall.transform.FindChild("right").position - wall.transform.FindChild("left").position).magnitude;
		// For example, a 100-unit wall gives N = round(62831.85 / 100) = 628 slots.
		N = Mathf.RoundToInt(RADIOUS * Mathf.PI * 2 / length);
		rad = (Mathf.PI*2) / N;
		Destroy(wall);

		walls = new ListX<GameObject>();

		wallSphere = new GameObject();
		wallSphere.transform.position = center;
		wallSphere.name = "wallSphere";
		SphereCollider c = wallSphere.AddComponent<SphereCollider>();
		c.radius = SPHERE_RAD + RADIOUS;
		c.isTrigger = true;
	}

	// Update is called once per frame
	void Update () {

		if(Player.myPlayer == null) return;

		if((center - Camera.main.transform.position).magnitude < RADIOUS + VISIBLE){
			Vector3 toCenter = (Camera.main.transform.position - center).normalized;
			myRad = Mathf.Atan(toCenter.z/toCenter.x) + (toCenter.x < 0 ? Mathf.PI : 0);
			// myRad lies in (-π/2, 3π/2), so nearestIndex can be negative; positionFromIndex
			// accepts any integer because cos and sin repeat every turn.
			nearestIndex = Mathf.FloorToInt(myRad / rad);

			walls.RemoveAll((GameObject w)=>{
				if(int.Parse(w.name)< nearestIndex - 10 || int.Parse(w.name) > nearestIndex + 10){
					Destroy(w);
					return true;
				}
				return false;
			});

			for(int i = nearestIndex - 10; i < nearestIndex + 10 + 1; i++){
				// Slots are looked up by child name, so an existing segment is not instantiated
				// twice.
				if(this.transform.FindChild(i.ToString()) == null){
					GameObject newWall = (GameObject)GameObject.Instantiate(wallPrefab,positionFromIndex(i),Quaternion.identity);
					walls.Add(newWall);
					newWall.name = i.ToString();
					newWall.transform.LookAt(center);
					newWall.transform.parent = this.transform;
					newWall.transform.rotation = Quaternion.Euler(newWall.transform.rotation.eulerAngles + new Vector3(0,90,0));
				}
			}
		}
	}

	Vector3 positionFromIndex(int index){
		return RADIOUS * new Vector3(Mathf.Cos(index * rad),0,Mathf.Sin(index * rad)) + center;
	}

}
