using System;
using UnityEngine;
using System.Collections.Generic;
using LocalyticsUnity;


namespace LocalyticsUnity
{
    public class DeepLinkSystem : Singleton<DeepLinkSystem>, IDeepLinkSystem
    {
        ///////////////////////////////////////////////////////////////////////
        // Registers all the deep link types for parsing
        private Dictionary<string, Func<DeepLink>> FactoryRegistry 
            = new Dictionary<string, Func<DeepLink>>()
        {
            { "showproduct", () => { return new DeepLinkAppstore();  }},
            { "buyiap", () => { return new DeepLinkIAP();  } },
            { "restorepurchases", () => { return new DeepLinkRestore(); } }
        };

        ///////////////////////////////////////////////////////////////////////
        // Use to add our own "custom" deep links
        public bool RegisterDeepLinkActivator(string key, Func<DeepLink> factory)
        {
            // Duplicate keys are refused rather than overwritten; use ReplaceDeepLinkActivator to
            // swap an existing factory.
            if (FactoryRegistry.ContainsKey(key))
            {
                Debug.LogError(string.Format("Key: [{0}] already exists!", key));
                return false;
            }

            FactoryRegistry.Add(key, factory);
            return true;
        }

        ///////////////////////////////////////////////////////////////////////
        // Use to replace deep link factories.
        public bool ReplaceDeepLinkActivator(string key, Func<DeepLink> factory)
        {
            // Replace only works on keys that already exist, so new commands must go through
            // RegisterDeepLinkActivator.
            if (!FactoryRegistry.ContainsKey(key))
            {
                Debug.LogError(string.Format("Cannot Remove key[{0}] as it does not exist!", key));
                return false;
            }
            FactoryRegistry[key] = factory;
            return true;
        }

        private static char[] _slashSeperators = { '/' };
        private static char[] _paramSeperators = { '?', '&', '=' };

        ///////////////////////////////////////////////////////////////////////
        // This is how the Native plugin (and other areas of our code) can specify
        // to us that we want to 'parse'  a deepLink string into the corresponding
        // IDeepLink object.
        public DeepLink Parse(string deepLink)
        {
            Debug.Log("DeepLink Parse : "+deepLink);

            //
            // Strip off the 'deeplink://' string
            //
            int indexOfSeperator = deepLink.IndexOf("//");
            string _sans_deeplink = deepLink.Remove(0, indexOfSeperator+2);

            //
            // Split the command section (everything before the '/') from the
            // arguments.
            //
            string[] _splitString = _sans_deeplink.Split(_slashSeperators);
            // Split always returns at least one element, even for an empty string, so the
            // unknown-command check below is what actually rejects malformed links.
            if (_splitString.Length < 1)
            {
                Debug.LogError("Unrecognized DeepLink format! : "+deepLink);
                return new InvalidDeepLink();
            }

            //
            // Check the main command section
            //
            string _command = _splitString[0];
            // Command lookup is case-sensitive and exact, so "ShowProduct" or a trailing "?" on
            // the command is rejected.
            if (!FactoryRegistry.ContainsKey(_command))
            {
                Debug.LogError("Unrecognized DeepLink Command! : " + deepLink);
                DeepLink _invalidDeepLink = new InvalidDeepLink();
                _invalidDeepLink.SetParameters(new DeepLinksParameters { URL = deepLink });
                return _invalidDeepLink;
            }

            //
            // Create a new DeepLink object
            //
            DeepLink _newDeepLink = FactoryRegistry[_command]();
            Debug.Log("DeepLink Parse : 0 : command : "+_command);

            //
            // Create the DeepLinkParameters
            //
            DeepLinksParameters _deepLinkParams = new DeepLinksParameters();
            _deepLinkParams.URL = deepLink;
            _deepLinkParams.Command = _command;

            Debug.Log("DeepLink Parse : 1");

            //
            // Break apart the remainder and see if we have any [ key/values ]
            //
            if (_splitString.Length > 1)
            {
                //
                // Check the 2nd arg to see if we actually have a "?"
                //
                if (_splitString[1].Contains("?"))
                {
                    // Splitting on '?', '&' and '=' together yields base, key, value, key, value.
                    // For example, "com.app?a=1&b=2" gives ["com.app","a","1","b","2"].
                    string[] _ss = _splitString[1].Split(_paramSeperators);
                    _deepLinkParams.Base = _ss[0];

                    // i and j both advance by two, so pairs are read as (a,1), (b,2). A repeated
                    // key makes Dictionary.Add throw.
                    for (int i = 1, j = 2; (i < _ss.Length && j < _ss.Length); i += 2, j += 2)
                    {
                        Debug.Log(string.Format("Adding Parameter: key[{0}] value[{1}]", _ss[i], _ss[j]));
                            _deepLinkParams.Add(_ss[i], _ss[j]);
                    }
                }
                else
                {
                    // Only the second path segment is kept; any further '/' segments are dropped.
                    _deepLinkParams.Base = _splitString[1];
                }
            }

            Debug.Log("DeepLink Parse : 2");

            //
            // Give the newly created DeepLink the all the params it needs in the constructor
            //
            _newDeepLink.SetParameters(_deepLinkParams);

            Debug.Log("DeepLink Parse : 3");

            //
            // Make sure it's fully initialized and ready to handle the call to Execute...
            //
            _newDeepLink.Initialize();

            Debug.Log("DeepLink Parse : 4");

            //
            // Now spit it back up to the native plugin
            //
            return _newDeepLink;
        }
    }
}
