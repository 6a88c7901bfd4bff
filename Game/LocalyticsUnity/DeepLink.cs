/*
 * Base for parsed deep links: Parse calls SetParameters, then Initialize; DeepLinksNativeHandler
 * later calls Execute.
 */
using UnityEngine;
using LocalyticsUnity;

namespace LocalyticsUnity
{
    public abstract class DeepLink
    {
        protected DeepLinksParameters _params;

        public void SetParameters(DeepLinksParameters parameters)
        {
            _params = parameters;
        }

        public virtual void Initialize()
        { }

        public abstract void Execute();
    }
}
