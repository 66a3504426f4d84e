/*
 * The transform as a RectTransform, or null when it is not one.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static RectTransform GetRectTransform(this Transform transform)
	{
		return transform as RectTransform;
	}
}
