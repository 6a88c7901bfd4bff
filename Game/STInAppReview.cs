/*
 * Decides whether to show the in-app review dialog and then shows it at most once per component
 * instance. The instance is published statically in Awake. The decision needs remote config to be
 * ready and the Enabled key to be present. PurchaseRequired, MinimumRuns and MinimumRunTimeS fall
 * back to true, 3 and 180 when absent. Session duration and count must reach their minimums. When
 * a purchase is required, the cached purchase state is used; it is refreshed in Awake and on each
 * resume.
 */
using UnityEngine;

public class STInAppReview : MonoBehaviour
{
    private const bool _sIsPurchaseRequiredDefault = true;
    private const int _sMinRunsDefault = 3;
    /// <summary>
    /// Compared against STAppMetrics.instance.sessionDuration.
    /// </summary>
    private const float _sMinTimeInAppDefault = 180;

    private enum PurchaseState
    {
        Unknown,
        PurchasesMade,
        NoPurchasesMade
    }

    private PurchaseState _purchaseState;

    private static STInAppReview _instance;
    /// <summary>
    /// Null until an instance has run Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    public static STInAppReview instance
    {
        get
        {
            return STInAppReview._instance;
        }
    }

    private bool _hasShownInAppReview = false;

    // public methods

    public void TryShowInAppReview()
    {
        if (CanShowInAppReview() == false) return;

        ShowInAppReview();

        // Set after the show call regardless of what it did, so later calls on this instance
        // return false.
        _hasShownInAppReview = true;
    }

    private void Awake()
    {
        STInAppReview._instance = this;

        UpdatePurchaseState();
    }

    private void OnApplicationPause(bool isPaused)
    {
        // Only a resume (isPaused false) refreshes the purchase state.
        if (isPaused) return;

        UpdatePurchaseState();
    }

    // private methods

    private bool CanShowInAppReview()
    {
        if (STRemoteConfig.instance.isReady == false) return false;
        if (_hasShownInAppReview == true) return false;
        // Unlike the other keys, a missing Enabled key has no default and blocks the review.
        if (STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.Enabled") == false) return false;

        bool isEnabled, isPurchaseRequired;
        int minLaunches;
        float minTimeInApp;

        try
        {
            isEnabled = STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.Enabled"].ToLower() == "true";

            isPurchaseRequired =
                STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.PurchaseRequired") ?
                STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.PurchaseRequired"].ToLower() == "true" :
                _sIsPurchaseRequiredDefault;

            // The value is truncated after float parsing, so "5.9" requires 5 runs.
            minLaunches =
                STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.MinimumRuns") ?
                (int)float.Parse(STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.MinimumRuns"]) :
                _sMinRunsDefault;

            minTimeInApp =
                STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.MinimumRunTimeS") ?
                float.Parse(STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.MinimumRunTimeS"]) :
                _sMinTimeInAppDefault;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        // For example, a minimum of 180 seconds with 200 elapsed still fails if sessionCount is 2
        // against a minimum of 3.
        if
        (
            isEnabled == false ||
            STAppMetrics.instance.sessionDuration < minTimeInApp ||
            STAppMetrics.instance.sessionCount < minLaunches
        ) return false;

        if (isPurchaseRequired == false) return true;

        // The state is always set in Awake, so Unknown is never compared here.
        return (_purchaseState == PurchaseState.PurchasesMade);
    }

    private void UpdatePurchaseState()
    {
        _purchaseState = HasUserMadePurchase() ? PurchaseState.PurchasesMade : PurchaseState.NoPurchasesMade;
    }

    private static void ShowInAppReview()
    {
        STInAppReview_Android.ShowInAppReviewDialog();
    }

    private static bool HasUserMadePurchase()
    {
        return STInAppReview_Android.HasUserMadePurchase();
    }
}
