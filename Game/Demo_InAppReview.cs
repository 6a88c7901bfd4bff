/*
 * Polls remote config and app metrics each frame to show in a UI label whether the in-app review
 * dialog could appear. Start reads a flag on the scene object named "STUtils", then either stops
 * with a message or starts the coroutine. The coroutine waits for remote config, then for all four
 * review keys. It parses them and applies the gates in order: enabled, session count, session
 * duration, then purchase. The button handler forwards to STInAppReview, which applies its own
 * checks independently of this label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Demo_InAppReview : MonoBehaviour
{
    public Text _textBlock;


    public void TryShowInAppReviewDialog()
    {
        STInAppReview.instance.TryShowInAppReview();
    }

    private void Start()
    {
        // Requires a scene object named "STUtils" that carries an STUtils component, since Find's
        // result is dereferenced directly.
        if(GameObject.Find("STUtils").GetComponent<STUtils>()._isInAppReviewEnabled == false)
        {
            _textBlock.text = "In App Review disabled in editor";
            return;
        }

        _textBlock.text = "Waiting for remote config...";
        StartCoroutine(GetInAppReviewStatus());
    }

    private IEnumerator GetInAppReviewStatus()
    {
        while(STRemoteConfig.instance.isReady == false)
        {
            yield return null;
        }

        // Unlike STInAppReview, which falls back to defaults, this waits with no time limit until
        // every key exists and rewrites the message each frame meanwhile.
        while
        (
            STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.Enabled") == false ||
            STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.PurchaseRequired") == false ||
            STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.MinimumRuns") == false ||
            STRemoteConfig.instance.configVars.ContainsKey("Common.Marketing.InAppReview.MinimumRunTimeS") == false
        )
        {
            _textBlock.text = "Local remoteconfig.xml does not contain required vars.";
            yield return null;
        }

        {
            bool isPurchaseRequired;
            bool isEnabled;
            int minLaunches;
            float minTimeInApp;

            try
            {
                isPurchaseRequired = STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.PurchaseRequired"].ToLower() == "true";
                isEnabled = STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.Enabled"].ToLower() == "true";
                // MinimumRuns is parsed as a float and truncated, so "3.7" gives 3.
                minLaunches = (int)float.Parse(STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.MinimumRuns"]);
                minTimeInApp = float.Parse(STRemoteConfig.instance.configVars["Common.Marketing.InAppReview.MinimumRunTimeS"]);
            }
            catch (System.Exception e)
            {
                _textBlock.text = "Error parsing remoteconfig.xml values.";
                Debug.LogException(e);
                yield break;
            }

            if (isEnabled == false)
            {
                _textBlock.text = "In App Review disabled in remote config";
                yield break;
            }

            // This gate ends the coroutine instead of waiting, so the label stays on the count:
            // minLaunches 5 with sessionCount 3 shows "2 more sessions required".
            if (minLaunches > STAppMetrics.instance.sessionCount)
            {
                _textBlock.text = string.Format("{0} more sessions required to show review", minLaunches - STAppMetrics.instance.sessionCount);
                yield break;
            }

            // Re-evaluated each frame as a live countdown: a minimum of 180 with sessionDuration
            // 150.5 shows 29.5 seconds remaining.
            while (minTimeInApp > STAppMetrics.instance.sessionDuration)
            {
                _textBlock.text = string.Format("{0}\nmore seconds until showing app rate dialog", (minTimeInApp - STAppMetrics.instance.sessionDuration));
                yield return null;
            }

            // The purchase state is not checked here; the label only reports whether one is
            // required.
            if (isPurchaseRequired)
            {
                _textBlock.text = "Can Show Dialog if purchase has been made.";
            }
            else
            {
                _textBlock.text = "Can Show Dialog";
            }
        }
    }
}
