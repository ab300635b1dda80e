/*
 * Pairs a HUD anchor with a 2D offset and is serializable for editing in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct FFOHUDAnchorSetting
{
	public InGameHUD.Anchors Anchor;

	public Vector2 PositionFromAnchor;
}
