/*
 * Routes a carousel pick on the promo screen: the first item opens the unlock scene and the second
 * steps the flow back.
 */
using UnityEngine;
using Impossible.UI;
using Impossible.Debug;

public class NOSUIPromoScene : NOSUICarouselScene
{
    #region Constructors
    public NOSUIPromoScene() : base() { }
    #endregion
    #region Public Methods
    override public void HandleCarouselSelected(Carousel sender)
    {
        // Only indexes 0 and 1 act; any other index does nothing.
        switch (sender.NearestItemIndex)
        {
            case 0:
                LoadScene("UI - Promo Unlock");
                break;
            case 1:
                flow.Retreat().LoadScene();
                break;
        }

    }
    #endregion Public Methods
}
