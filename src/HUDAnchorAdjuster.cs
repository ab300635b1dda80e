/*
 * Moves the object it sits on under one of InGameHUD's anchor transforms. AdjustAnchor maps a
 * screen mode to one of four anchors set in the inspector, so each orientation and hand can place
 * this HUD part differently.
 */
using UnityEngine;

/// <summary>
/// 画面の向きと利き手に合わせて HUD の部品を付けるアンカーを替える
/// </summary>
public class HUDAnchorAdjuster : MonoBehaviour
{
	[SerializeField] private InGameHUD.Anchors _PortraitRightHand;
	[SerializeField] private InGameHUD.Anchors _PortraitLeftHand;
	[SerializeField] private InGameHUD.Anchors _LandscapeRightHand;
	[SerializeField] private InGameHUD.Anchors _LandscapeLeftHand;

	public void AdjustAnchor(InGameHUD.ScreenModes _mode)
	{
		InGameHUD.Anchors anchor;
		switch (_mode)
		{
			case InGameHUD.ScreenModes.PortraitLeftHand:
				anchor = _PortraitLeftHand;
				break;
			case InGameHUD.ScreenModes.LandscapeRightHand:
				anchor = _LandscapeRightHand;
				break;
			case InGameHUD.ScreenModes.LandscapeLeftHand:
				anchor = _LandscapeLeftHand;
				break;
			case InGameHUD.ScreenModes.PortraitRightHand:
			// Any mode not listed above falls back to the portrait right-hand anchor.
			default:
				anchor = _PortraitRightHand;
				break;
		}
		// An anchor index past the end of AnchorTranses leaves the parent unchanged.
		if ((int)anchor >= InGameHUD.AnchorTranses.Length)
		{
			return;
		}
		// With worldPositionStays false, the local position, rotation and scale are kept, so the
		// part keeps its offset from the new anchor.
		transform.SetParent(InGameHUD.GetAnchor(anchor), false);
	}
}
