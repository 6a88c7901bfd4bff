using UnityEngine;

/// <summary>
/// Whether the book shelf is on screen: BookShelfUnityUI sets it when it lays the shelf out and
/// clears it when the shelf is disabled, so other code can read it.
/// </summary>
public static class BookShelfStateManager
{
	public static bool IsVisible { get; private set; }

	public static void SetVisible(bool visible)
	{
		IsVisible = visible;
	}
}
