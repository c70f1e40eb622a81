/*
 * Sets a UIGrid's cell size from the screen size and a sample child's UIStretch relative size,
 * then repositions the grid and resets the scroll view.
 */
using UnityEngine;

public class ScrollViewUtil : MonoBehaviour {

    public static void RepositionWithRelativeSize(GameObject scrollView, GameObject baseObject, Vector2 margin) {
        //ScrollViewのサイズを置いてるGOのサイズで変更する
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        Vector2 objectScale = baseObject.GetComponent<UIStretch>().relativeSize;
        // For example, a 960x640 screen, relativeSize (1, 0.2) and margin (0, 2) give cells of 960
        // by 130.
        Vector2 size = new Vector2(screenSize.x * objectScale.x + margin.x, screenSize.y * objectScale.y + margin.y);

        scrollView.GetComponent<UIGrid>().cellWidth = size.x;
        scrollView.GetComponent<UIGrid>().cellHeight = size.y;
        scrollView.GetComponent<UIGrid>().repositionNow = true;
        scrollView.GetComponent<UIGrid>().Reposition();

        scrollView.GetComponent<UIScrollView>().ResetPosition();
    } 

}
