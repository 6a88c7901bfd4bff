/*
 * Swipe directions a gate can ask for, plus None for unrecognised movement.
 */
using System;
using UnityEngine;

[Serializable]
public enum GateInstructionType {
	Left,
	Up,
	Right,
	Down,
	None,
}
