/*
 * Spawns visual effects in the scene: a lazily found scene instance loads the eating-effect prefab
 * from Resources, places a new copy at a given point, and tints it with two colors.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
	private static EffectsManager _instance;

	/// <summary>
	/// Looks up the scene instance on the first call and caches it. While none exists, it returns
	/// null and searches again on each later call.
	/// </summary>
	public static EffectsManager GetInstance()
	{
		if(_instance == null)
			_instance = GameObject.FindObjectOfType<EffectsManager>();
		return _instance;
	}

	public void EatingEffect(Vector3 position, Color mainColor, Color detailColor)
	{
		EatEffect effectPrefab = Resources.Load<EatEffect> ("Effects/EatingEffect");
		EatEffect effectInstance = Instantiate (effectPrefab);
		effectInstance.transform.position = position;
		effectInstance.SetColors (mainColor, detailColor);
	}
}
