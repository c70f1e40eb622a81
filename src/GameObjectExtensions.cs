/*
 * Lists a GameObject's direct children in transform order, and collects all descendants by
 * recursing into each child.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static ListX<GameObject> Children(this GameObject obj)
    {
        ListX<GameObject> children = new ListX<GameObject>();
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            children.Add(obj.transform.GetChild(i).gameObject);
        }
        return children;
    }

    public static ListX<GameObject> ChildrenRecursive(this GameObject obj)
    {
        // A child with no children gives an empty list, which ends the recursion; Cons joins each
        // child g with its own descendants.
        return Children(obj).Map(g => ChildrenRecursive(g).Cons(g));
    }
}
