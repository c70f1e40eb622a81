/*
 * show creates a bare GameObject and attaches Loading to it. end stores a delegate and its content
 * and raises a flag; the next Update then calls the delegate with that content and destroys the
 * object.
 */
using UnityEngine;
using P31RestKit;

public class Loading : MonoBehaviour {

	GameObject g;
	public GameObject loading;
	volatile bool deleteFlag;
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
        myContent = content;
        myDelegate = del;
        deleteFlag = true;
    }


	public static Loading show()
	{
		GameObject load = (GameObject)Instantiate(new GameObject());
		Loading p = load.AddComponent<Loading>();
		p.g = load;
		return p;
	}
}
