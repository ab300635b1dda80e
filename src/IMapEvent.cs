/*
 * Lets a map event hand out a parameterless System.Action for callers to invoke.
 */
using System;
using UnityEngine;

public interface IMapEvent
{
	System.Action GetAction();
}
