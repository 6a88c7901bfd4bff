/*
 * Lists the Android store targets a build can be set to.
 */
using System;
using UnityEngine;

[Serializable]
public enum AndroidPlatforms {
	GooglePlay,
	Amazon,
}
