using UnityEngine;
using System.Collections;

namespace LocalyticsUnity
{
    /// <summary>
    /// Every 100 seconds, and only while the network is reachable, posts to the endpoint with the
    /// customer id and stores the returned installed-app list in custom dimension 19.
    /// </summary>
    public class EndpointPoller : MonoBehaviour
    {
        private void Start()
        {
            StartCoroutine("PollEndPoint");
        }

        private IEnumerator PollEndPoint()
        {
            while (true)
            {
                // 100000 ms divided by 1000 gives a 100 second wait between polls, counted after
                // each request finishes.
                int waitTimeMS = 100000;

                // Only attempt collecting installed apps when the user has a connection to the internet
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // Get customer id that is needed to access from endpoint
                    string endpointURL = STRemoteConfig.instance.configVars.ContainsKey(LocalyticsProperties.EndpointURLID) ? STRemoteConfig.instance.configVars[LocalyticsProperties.EndpointURLID] : LocalyticsProperties.EndpointURLIDDefault;
                    // The customer id is appended straight after the base URL, so
                    // EndpointURLIDDefault must end where the id belongs.
                    try
                    {
                        endpointURL += Localytics.CustomerId;
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("EndpointPoller - failed to get Customer ID");
                        Debug.LogException(e);
                        endpointURL = null;
                    }

                    // Without the customer id there is nothing to ask for; the next poll tries again.
                    if (endpointURL == null)
                    {
                        yield return new WaitForSeconds(waitTimeMS / 1000f);
                        continue;
                    }

                    // Beging a http request to the endpoint
                    UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post(endpointURL, string.Empty);
                    // The post has an empty body; all data the endpoint needs is carried in the
                    // URL.
                    request.Send();

                    // Put the coroutine on halt until the request is done
                    while (!request.isDone)
                    {
                        yield return null;
                    }

                    // Check there were no download errors
                    if (!request.isNetworkError)
                    {
                        // Instansiate a json decoder and decode the results from the endpoint
                        var jsonResults = (Hashtable)MiniJSON.jsonDecode(request.downloadHandler.text);

                        // Check to see if the results are valid json data
                        if (jsonResults != null && jsonResults.ContainsKey(LocalyticsProperties.InstalledAppsKey))
                        {
                            // Extract the list of installed apps from the json
                            object[] installedApps = ((ArrayList)jsonResults[LocalyticsProperties.InstalledAppsKey]).ToArray();
                            // The apps are joined with commas and no spaces. For example,
                            // ["a","b","c"] becomes "a,b,c", and an empty list gives an empty
                            // string.
                            string installedAppsResult = string.Empty;
                            for (int i = 0; i < installedApps.Length; ++i)
                            {
                                // Put commas inbetween each of the installed apps
                                if (i > 0) installedAppsResult += ",";

                                // Assign the next installed app.
                                installedAppsResult += installedApps[i];
                            }

                            //Assign the installed apps custom dimension
                            Localytics.SetCustomDimension(19, installedAppsResult);
                        }
                        else
                        {
                            Debug.LogError("Localytics Endpoint - Key Not Found: " + LocalyticsProperties.InstalledAppsKey);
                            Debug.LogError("Localytics Endpoint - Recieved data: " + request.downloadHandler.text);
                        }
                    }
                    else
                    {
                        Debug.LogError("Localytics Endpoint - Download Failed with error: " + request.error);
                    }

                    request.Dispose();
                }

                // Put the polling coroutine on halt while we wait for the next polling interval
                yield return new WaitForSeconds(waitTimeMS / 1000f);
            }
        }
    }
}
