/*
 * Scroll-setup handler for a looping minimap: after items are set up it switches the parent
 * ScrollRect to unrestricted movement, and from then on OnUpdateItem returns at once.
 */
using UnityEngine;

[RequireComponent(typeof(InfiniteScroll))]
public class SugorokuMiniMapControllerLoop : UnityEngine.EventSystems.UIBehaviour, SugorokuMiniMapScrollSetup
{
    private bool isSetuped = false;

    public void OnPostSetupItems()
    {
        var scr = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        scr.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;

        isSetuped = true;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (isSetuped)
        {
            return;
        }

        SugorokuMiniMapObject squareData = obj.GetComponentInChildren<SugorokuMiniMapObject>();
    }
}
