/*
 * A sprite whose action opens the shared shop for its Type, and which reports its rendered area.
 */
using UnityEngine;

public class SellerManager : Sprite
{

    #region Methods
    public Rect GetBounds()
    {
        Bounds bounds = GetComponent<Renderer>().bounds;
        Rect rect = new Rect(bounds.min, bounds.max - bounds.min);
        return rect;
    }

    public override void Action()
    {
        GlobalVars.Shop.Open(Type);
    }
    #endregion
}
