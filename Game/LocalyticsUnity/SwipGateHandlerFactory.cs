/*
 * Registers the SwipGateHandler singleton instance in ServiceContainer under ISwipeGateService,
 * replacing any earlier entry.
 */
using UnityEngine;

namespace LocalyticsUnity {

	public class SwipGateHandlerFactory : MonoBehaviour {

		public SwipGateHandlerFactory() {}

		public static void ConstructService (string objectName) {
			PriveTec.Core.ServiceContainer.AddService<ISwipeGateService>(Singleton<SwipGateHandler>.Instance);
		}
	}
}
