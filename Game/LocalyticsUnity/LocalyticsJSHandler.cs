/*
 * A MonoBehaviour whose public methods forward to the Localytics class. Two of them tag fixed
 * crosssell event names, and the other two relay in-app message display and dismissal.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalyticsUnity {
	public class LocalyticsJSHandler : MonoBehaviour {

		public LocalyticsJSHandler(){}
		
		public void  TagEventBookshelfVisible(){

			Localytics.TagEvent ("crosssell.bs_window.shown");
		}

		public void  TagEventBookshelfItemClicked( string name ){
		
			// The clicked item's name is sent as the single product_name attribute, and a null
			// name is kept as a null value.
			var attrs = new Dictionary<string, string>();
			attrs.Add ("product_name", name);

			Localytics.TagEvent ("crosssell.bs_window.buy_clicked", attrs);

	    }

		public void localyticsDidDisplayInAppMessage()
		{
			Localytics.TriggerDidDisplayInAppMessage();
		}

		public void localyticsDidDismissInAppMessage()
		{
			Localytics.TriggerDidDismissInAppMessage();
		}
	}
}
