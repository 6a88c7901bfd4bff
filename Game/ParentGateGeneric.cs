/*
 * Runs a gesture gate on a UI panel: Start picks a random swipe direction, passes it to the other
 * components on this object, and scales the panel in. Update polls input each frame, and a
 * two-finger touch or a two-button mouse drag starts a coroutine that measures the movement and
 * classifies it with evaluateGesture. A matching swipe sends gatePassed; anything else shakes the
 * panel. A single tap outside the panel, or Escape, destroys the object. The shared counter
 * trackingSwipeGestureID keeps taps and gestures apart, and wobbleID cancels stale shakes.
 */
using System;
using UnityEngine;

[Serializable]
public class ParentGateGeneric : MonoBehaviour {
	private Camera cam;
	public RectTransform panelRectTransform;
	private GateInstructionType instructionType;
	[NonSerialized]
	public static int lastRoll = 0;
	private float lastTrackingTime;
	/// <summary>
	/// Each gesture coroutine increments this, and a single tap counts only if the value is
	/// unchanged since its touch began.
	/// </summary>
	private int trackingSwipeGestureID;
	private int touchID;
	private bool fingerStartedOverPanel;
	/// <summary>
	/// Cancellation token: each new wobble increments it, and older wobble loops stop when it no
	/// longer matches.
	/// </summary>
	private int wobbleID = 0;

	public virtual void Start() {
		this.cam = (Camera) this.GetComponentInParent(typeof(Camera));
		this.rollInstruction();
		this.StartCoroutine(this.animateIn());
	}

	public virtual void rollInstruction() {
		int instruction;
		// The loop starts equal to lastRoll, so it draws at least once and redraws from 0 to 3
		// until the value differs; with lastRoll starting at 0, the first gate is never Left.
		for (instruction = lastRoll; instruction == lastRoll; instruction = UnityEngine.Random.Range(0, 4)) {	
		}
		lastRoll = instruction;
		// Maps 0 to Left, 1 to Down, 2 to Right and 3 to Up; None is never chosen, so a None
		// gesture can never pass.
		switch (instruction) {
		case 0:
			this.instructionType = GateInstructionType.Left;
			break;
		case 1:
			this.instructionType = GateInstructionType.Down;
			break;
		case 2:
			this.instructionType = GateInstructionType.Right;
			break;
		default:
			this.instructionType = GateInstructionType.Up;
			break;
		}
		base.gameObject.SendMessage("instructionRolled", this.instructionType);
	}

	public virtual void Update() {
		if (UnityEngine.Input.touchCount == 1) {
			if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began) {
				// Remembers the gesture counter at touch start, so the release can tell whether a
				// two-finger gesture happened in between.
				this.touchID = this.trackingSwipeGestureID;
				this.fingerStartedOverPanel = UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(this.panelRectTransform, UnityEngine.Input.GetTouch(0).position, this.cam);
			}
			if (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Ended && this.touchID == this.trackingSwipeGestureID) {
				// A touch that starts and ends inside the panel shakes it as a hint, and one that
				// starts and ends outside dismisses it; a touch that crosses the edge does
				// nothing.
				if (UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(this.panelRectTransform, UnityEngine.Input.GetTouch(0).position, this.cam) && this.fingerStartedOverPanel) {
					this.panelTapped();
				}
				if (!UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(this.panelRectTransform, UnityEngine.Input.GetTouch(0).position, this.cam) && !this.fingerStartedOverPanel) {
					this.fadeTapped();
				}
			}
		}
		// Starts a new tracking coroutine whenever a finger lands while two are down.
		if (UnityEngine.Input.touchCount == 2 && (UnityEngine.Input.GetTouch(0).phase == TouchPhase.Began || UnityEngine.Input.GetTouch(1).phase == TouchPhase.Began)) {
			this.StartCoroutine(this.trackSwipeGesture());
		}
		// Needs both buttons held with one pressed this frame, so holding them starts only one
		// coroutine.
		if (UnityEngine.Input.GetMouseButton(0) && UnityEngine.Input.GetMouseButton(1) && (UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.GetMouseButtonDown(1))) {
			this.StartCoroutine(this.trackMouseGesture());
		}
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape)) {
			this.fadeTapped();
		}
	}

	public virtual void panelTapped() {
		MonoBehaviour.print("Panel tapped");
		this.StartCoroutine(this.wobbleDialogue());
	}

	public virtual void fadeTapped() {
		MonoBehaviour.print("FadeTapped");
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public virtual void OnDestroy() {
	}

	public virtual System.Collections.IEnumerator trackSwipeGesture() {
		// Bumping the counter cancels any pending single tap.
		this.trackingSwipeGestureID++;
		Vector2 delta1 = Vector2.zero;
		Vector2 delta2 = Vector2.zero;
		Vector2 touch1InitPosition = UnityEngine.Input.GetTouch(0).position;
		Vector2 touch2InitPosition = UnityEngine.Input.GetTouch(1).position;
		// The deltas keep their values from the last frame with exactly two fingers down.
		while (UnityEngine.Input.touchCount == 2) {
			this.lastTrackingTime = UnityEngine.Time.time;
			delta1 = UnityEngine.Input.GetTouch(0).position - touch1InitPosition;
			delta2 = UnityEngine.Input.GetTouch(1).position - touch2InitPosition;
			yield return null;
		}
		GateInstructionType performedSwipeGesture1 = this.evaluateGesture(delta1);
		GateInstructionType performedSwipeGesture2 = this.evaluateGesture(delta2);
		// Waits until every finger is lifted before judging the gesture.
		while (UnityEngine.Input.touchCount > 0) {
			this.lastTrackingTime = UnityEngine.Time.time;
			yield return null;
		}
		// Both fingers must agree with each other and with the required direction.
		if (performedSwipeGesture1 == performedSwipeGesture2 && performedSwipeGesture1 == this.instructionType) {
			this.gatePassedSuccessfully();
		}
		else {
			this.StartCoroutine(this.wobbleDialogue());
		}
	}

	public virtual System.Collections.IEnumerator trackMouseGesture() {
		this.trackingSwipeGestureID++;
		Vector2 delta = Vector2.zero;
		Vector2 mouseInitPosition = UnityEngine.Input.mousePosition;
		while (UnityEngine.Input.GetMouseButton(0) && UnityEngine.Input.GetMouseButton(1)) {
			this.lastTrackingTime = UnityEngine.Time.time;
			// mousePosition is a Vector3, and its z is dropped when the result is stored in the
			// Vector2.
			delta = UnityEngine.Input.mousePosition - (Vector3) mouseInitPosition;
			yield return null;
		}
		GateInstructionType performedMouseGesture = this.evaluateGesture(delta);
		while (UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButton(1)) {
			this.lastTrackingTime = UnityEngine.Time.time;
			yield return null;
		}
		MonoBehaviour.print("Required: " + instructionType + ", Performed: " + performedMouseGesture + " (delta: " + delta + ")");
		if (performedMouseGesture == this.instructionType) {
			this.gatePassedSuccessfully();
		}
		else {
			this.StartCoroutine(this.wobbleDialogue());
		}
	}

	public virtual GateInstructionType evaluateGesture(Vector2 delta) {
		// One axis must be more than three times the other, and the movement must be at least 20%
		// of the screen height. With a height of 1080 the threshold is 216, so (-300, 50) gives
		// Left, while (100, 40) gives None.
		if (UnityEngine.Mathf.Abs(delta.x) > UnityEngine.Mathf.Abs(delta.y * 3f)) {
			if (UnityEngine.Mathf.Abs(delta.x) < UnityEngine.Screen.height * 0.2f) {
				return GateInstructionType.None;
			}
			else {
				return delta.x < 0 ? GateInstructionType.Left : GateInstructionType.Right;
			}
		}
		else {
			if (UnityEngine.Mathf.Abs(delta.y) > UnityEngine.Mathf.Abs(delta.x * 3f)) {
				if (UnityEngine.Mathf.Abs(delta.y) < UnityEngine.Screen.height * 0.2f) {
					return GateInstructionType.None;
				}
				else {
					// Screen y grows upward, so a negative y delta is Down.
					return delta.y < 0 ? GateInstructionType.Down : GateInstructionType.Up;
				}
			}
			else {
				return GateInstructionType.None;
			}
		}
	}

	public virtual void gatePassedSuccessfully() {
		MonoBehaviour.print("Successfull!!!!!");
		base.gameObject.SendMessage("gatePassed");
	}

	public virtual System.Collections.IEnumerator wobbleDialogue() {
		this.wobbleID++;
		int internalID = this.wobbleID;
		float time = 0;
		float amount = 6f;
		float startValue = amount;
		float duration = 0.75f;
		float initTime = UnityEngine.Time.realtimeSinceStartup;
		// Runs for 0.75 s of real time, unaffected by timeScale, or until a newer wobble starts.
		while (!(time >= duration) && wobbleID == internalID) {
			amount = UnityEngine.Mathf.Lerp(startValue, 0, time / duration);
			Vector2 position = this.panelRectTransform.anchoredPosition;
			// The amplitude falls linearly from 6 to 0; at 0.375 s it is 3, so x = sin(15) × 3.
			position.x = UnityEngine.Mathf.Sin(time * 40f) * amount;
			this.panelRectTransform.anchoredPosition = position;
			time = UnityEngine.Time.realtimeSinceStartup - initTime;
			yield return null;
		}
		// Only the newest wobble recentres the panel, so a cancelled one cannot snap the panel
		// back in the middle of a new shake.
		if (this.wobbleID == internalID) {
			Vector2 position = this.panelRectTransform.anchoredPosition;
			position.x = 0;
			this.panelRectTransform.anchoredPosition = position;
		}
	}

	public virtual System.Collections.IEnumerator animateIn() {
		float time = 0;
		float initTime = UnityEngine.Time.realtimeSinceStartup;
		Vector3 startScale = Vector3.one * 0.75f;
		Vector3 changeInScale = Vector3.one - startScale;
		float duration = 0.3f;
		// Scales the panel from 0.75 to 1 over 0.3 s of real time with back-out easing, so it
		// briefly grows past 1.
		while (time < duration) {
			this.panelRectTransform.localScale = this.BackOut(time, startScale, changeInScale, duration, 1.70158f);
			time = UnityEngine.Time.realtimeSinceStartup - initTime;
			yield return null;
		}
		// The last frame usually stops short of the duration, so the scale is set exactly to 1.
		this.panelRectTransform.localScale = Vector3.one;
	}

	public virtual Vector3 BackOut(float t, Vector3 b, Vector3 c, float d, float overshoot) {
		// t is turned into progress minus 1. At t = 0 this gives -1, and the expression returns b.
		// At t = d it gives 0, and the expression returns b + c. In between it rises above b + c
		// by an amount set by overshoot.
		return c * ((t = t / d - 1) * t * ((overshoot + 1) * t + overshoot) + 1) + b;
	}
}
