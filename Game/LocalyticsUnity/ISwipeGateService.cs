/*
 * Contract that SwipGateHandler implements: settable gate properties, a show call with pass and
 * cancel callbacks, and a busy check.
 */
using UnityEngine;

namespace LocalyticsUnity {
	public interface ISwipeGateService {

		SwipeGateProperties Properties { get; set; }

        bool ShowSwipeGate(OnGatePassed onGatePassed, OnGateCancelled onGateCancelled);

		bool SwipeGateActive ();
	}
}
