/*
 * Shows a paged two-column list of item names and counts by cloning template rows for each entry
 * in view. Show rebuilds every row from the current start index. Prev and Next only move that
 * index and call Show again, and updateButton then enables and fades the paging buttons to match.
 */
using UnityEngine;
using System.Linq;
public class OIList : OIComponent {
    public ListX<OIItemData> list;
    int item_num = 14;
    int now = 0;
    float item_offset = 0.05f;

	void Start () {
	
	}

	void Update () {
	
	}

	public override void Show ()
	{
        // Keeps the start index from going below zero before it is used.
        now = Mathf.Max(now, 0);
        GameObject original_1 = transform.FindChild("raw_0").gameObject;
        GameObject original_2 = transform.FindChild("raw_1").gameObject;
		GameObject parent = transform.FindChild("list").gameObject;
        ScreenUtil.getChildren(parent, false, false).ForEach(g =>
        {
            Destroy(g);
        });

        float offset_y = original_1.GetComponent<UIAnchor>().relativeOffset.y;
        // Up to item_num*2 = 28 entries are shown per view. Even i takes raw_0's x and odd i takes
        // raw_1's x, and each pair moves down by item_offset, so i = 5 lands in the right column
        // 0.1 below the first row.
        for (int i = 0; i < item_num*2; i++)
        {
            if(i+now >= list.Count)
            {
                break;
            }
            GameObject j = (GameObject)Instantiate(original_1);
            j.GetComponent<UIAnchor>().relativeOffset = new Vector2((i%2 == 0 ? original_1 : original_2).GetComponent<UIAnchor>().relativeOffset.x, j.GetComponent<UIAnchor>().relativeOffset.y-item_offset*(i/2));
            j.name = "item_" + i;
            // Set activates the clone. This matters because the templates are deactivated after
            // the first Show, and later clones copy that inactive state.
            list[i+now].Set(j);
            j.transform.parent = parent.transform;
        }

        updateButton(list.Count);
        original_1.SetActive(false);
        original_2.SetActive(false);
	}

    public void Prev()
    {
        now-=item_num;
        Show();
    }

    public void Next()
    {
        now+=item_num;
        Show();
    }

    void updateButton(int listCount)
    {
        // Next stays enabled only while entries remain past the 28 shown. Since paging moves by
        // 14, consecutive views share 14 entries.
        bool isNextEnable = listCount > now+item_num*2;
        bool isPrevEnable = 0 < now;
        GameObject prev = transform.FindChild("prev").gameObject;
        GameObject next = transform.FindChild("next").gameObject;
        prev.GetComponent<BoxCollider>().enabled = isPrevEnable;
        ScreenUtil.fadeUI(prev, 0.5f, 0, prev.GetComponent<UIWidget>().alpha, isPrevEnable?1:0.5f, true);
        next.GetComponent<BoxCollider>().enabled = isNextEnable;
        ScreenUtil.fadeUI(next, 0.5f, 0, next.GetComponent<UIWidget>().alpha, isNextEnable ? 1 : 0.5f, true);
    }
}

public class OIItemData
{
    public string name;
    public int num;

    public OIItemData(string name, int num)
    {
        this.name = name;
        this.num = num;
    }

    public void Set(GameObject g)
    {
        g.GetComponent<UILabel>().text = name;
        g.transform.FindChild("num").gameObject.GetComponent<UILabel>().text = "x" + num;
        g.SetActive(true);
    }
}
