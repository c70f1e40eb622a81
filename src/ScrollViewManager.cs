/*
 * Keeps a list of cell GameObjects under an NGUI grid and re-lays the grid after each change. New
 * cells are cloned from the cell template, which clearAllCells deactivates but keeps. cellList
 * must be created by init or initAndClear before generateNewCell or getCellObject is used. Indexes
 * follow the order in which cells were added.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScrollViewManager : MonoBehaviour
{	
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject cell;
	public float CellMargin =2;
	public bool RepositionWhenStarting;
	
	private ArrayList cellList;
	
	private UICenterOnChild centerGo;

	public void initAndClear(){
		cellList = new ArrayList ();
		clearAllCells ();
	}
	
	public void init ()
	{
		cellList = new ArrayList ();
		BetterList<Transform> allCells = grid.GetChildList ();
		
		foreach (Transform t in allCells) {
			cellList.Add (t.gameObject);
		}
		resetScrollPosition ();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Skips init when a caller already set up cellList before Start.
		if (RepositionWhenStarting && cellList==null) {
			init ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	//this method might be heavy when the number of cells has risen
	public void setMargin (float arg)
	{
		CellMargin = arg;
		resetScrollPosition ();
	}
	
	public void clearAllCells ()
	{
		BetterList<Transform> allCells = grid.GetChildList ();
		
		foreach (Transform t in allCells) {
			t.gameObject.SetActive(false);
			// The template can sit in the grid, so it is only deactivated, not destroyed.
			if(t.gameObject.Equals(cell) == false ){
				Destroy(t.gameObject);
			}
		}	
		
		cellList.Clear ();
	}
	
	public GameObject generateNewCell ()
	{
		GameObject newCell = NGUITools.AddChild (grid.gameObject, cell);
		newCell.SetActive (true);
		resetScrollPosition ();
	
		cellList.Add (newCell);

		return newCell;
	}
	
	/// <summary>
	/// The checks run in order and each match overwrites cellHeight, so the last matching component
	/// decides the row height plus margin.
	/// </summary>
	public void adjustGrid (float margin)
	{
		if (cell.GetComponent<UISprite> () != null) {
			grid.cellHeight = cell.GetComponent<UISprite> ().height + margin;
		}	
		
		if (cell.GetComponent<UILabel> () != null) {
			grid.cellHeight = cell.GetComponent<UILabel> ().height + margin;
		}	
		
		if (cell.GetComponent<UIWidget> () != null) {
			grid.cellHeight = cell.GetComponent<UIWidget> ().height + margin;
		}
		
	}
	
	public void resetScrollPosition ()
	{
		adjustGrid (CellMargin);
		grid.Reposition ();
		scrollView.ResetPosition();
	}

	public GameObject getCellObject (int index)
	{
		return cellList [index] as GameObject;
	}
		
	public void scrollToCell (int index)
	{
		// Adds a UICenterOnChild to the target cell so the view centres on it. The component stays
		// on the cell, and onPressedCell disables only the last one added.
		centerGo = getCellObject (index).AddComponent<UICenterOnChild> ();

		scrollView.Scroll (50);
		scrollView.UpdatePosition ();
	}
	
	private void onPressedCell ()
	{
		
		if (centerGo != null) {
			centerGo.enabled=false;
		}
		
	}
	
	public int getCellTotalNumber ()
	{
		return cellList.Count;
	}
	
}
