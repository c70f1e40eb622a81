using UnityEngine;
using P31RestKit;

public class Loading : MonoBehaviour {

	GameObject g;
	public GameObject loading;
	bool deleteFlag;
	Server.OnGetInfo myDelegate;
	object myContent;

	public Loading()
    {
    }

	void Start () {

	}

	private void Update()
	{
		if (deleteFlag)
		{
			if (myDelegate != null)
            {
				myDelegate(myContent);
				
            }
			Destroy(g);
		}
	}



	public void end(Server.OnGetInfo del, object content)
    {
        deleteFlag = true;
        myContent = content;
        myDelegate = del;
    }


	public static Loading show()
	{
		GameObject load = (GameObject)Instantiate(new GameObject());
		Loading p = load.AddComponent<Loading>();
		p.g = load;
		return p;
	}
}
