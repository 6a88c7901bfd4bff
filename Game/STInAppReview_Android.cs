/*
 * Static calls used by STInAppReview; as written, both log a warning, and HasUserMadePurchase
 * returns false.
 */
using UnityEngine;

public class STInAppReview_Android
{
    public static void ShowInAppReviewDialog()
    {
        Debug.LogWarning("ShowNativeInAppReview() - Not implemented!");
    }

    public static bool HasUserMadePurchase()
    {
        Debug.LogWarning("HasUserMadePurchase() - Not implemented!");
        return false;
    }
}
