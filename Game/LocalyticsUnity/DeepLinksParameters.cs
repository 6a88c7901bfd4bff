/*
 * Query key/value pairs from a deep link, plus its URL, command and base segment.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalyticsUnity
{
    public class DeepLinksParameters : Dictionary<string, string>
    {
        public string URL;
        public string Command;
        public string Base;
    }
}
