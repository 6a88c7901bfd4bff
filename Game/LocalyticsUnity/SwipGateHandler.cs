/*
 * Drives a native Android two-finger swipe gate from Unity and reports the outcome through one of
 * two caller callbacks. ShowSwipeGate stores the callbacks, marks a gate as in progress and asks
 * the plugin to show it. OnSwipeGatePassed or OnSwipeGateCancelled then runs the matching callback
 * and clears that state, so only one gate can be open at a time. Appearance lives in
 * SwipeGateProperties and is pushed to the plugin's statics on initialization and on every
 * Properties set. In the editor no plugin call is made.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LocalyticsUnity {
public struct SwipeGateProperties
{
    public Color TextColor;
    public Color ContainerColor;
    public Color BackgroundColor;

    public string SwipeUpText;
    public string SwipeDownText;
    public string SwipeLeftText;
    public string SwipeRightText;
}

public delegate void OnGatePassed (string msg);
public delegate void OnGateCancelled (string msg);

public class SwipGateHandler : Singleton<SwipGateHandler>, ISwipeGateService
{
    /// <summary>
    /// True from a successful ShowSwipeGate until either result handler runs; while it is true,
    /// further show requests are refused.
    /// </summary>
    private bool                _operationInProgress;
    private OnGatePassed        _passDelegate;
    private OnGateCancelled     _cancelDelegate;
    private SwipeGateProperties _properties;

    public SwipGateHandler (): base() {}

    /// <summary>
    /// SwipeGateProperties is a struct, so the getter returns a copy, and editing a field on that
    /// copy reaches neither this handler nor the plugin. Assign a whole value to Properties to push
    /// a change.
    /// </summary>
    public SwipeGateProperties Properties
    {
        get
        {
            return _properties;
        }

        set
        {
            _properties = value;
            SetPropertiesNative ();
        }
    }

    public bool SwipeGateActive ()
    {
        return _operationInProgress;
    }

    /// <summary>
    /// Returns false in the editor, or when a gate is already open, and in that second case the
    /// stored callbacks are left untouched. Returns true once the plugin has been asked to show the
    /// gate.
    /// </summary>
    public bool ShowSwipeGate(OnGatePassed passedDelegate, OnGateCancelled gateCancelledDelegate)
    {
        if (Application.isEditor) {    
            Debug.Log ( "ShowSwipeGate - Not supported" );
            _operationInProgress = false;
            return false;
        }

        if (_operationInProgress) {    
            return false;
        }

        _passDelegate           = passedDelegate;
        _cancelDelegate         = gateCancelledDelegate;
        _operationInProgress    = true;

        AndroidJavaClass pluginClassInstance  = new AndroidJavaClass ("com.privetec.swipegate.SwipeGate");
        // The GameObject's name is the only argument the plugin receives.
        pluginClassInstance.CallStatic ("ShowSwipeGate", gameObject.name);
        return true;
    }
   

    /// <summary>
    /// Sets the default appearance and then pushes it to the plugin: black text, a cyan container,
    /// a black background at alpha 127 (about half opaque), and one instruction string per
    /// direction.
    /// </summary>
    protected override void OnInitialize ()
    {
        base.OnInitialize ();

        _properties = new SwipeGateProperties ();

        _properties.TextColor           = new Color32 (0, 0, 0, 255);
        _properties.ContainerColor      = new Color32 (0, 255, 255, 255);
        _properties.BackgroundColor     = new Color32 (0, 0, 0, 127);
        _properties.SwipeUpText         = "Swipe UP with two fingers to continue.";
        _properties.SwipeDownText       = "Swipe DOWN with two fingers to continue.";
        _properties.SwipeLeftText       = "Swipe LEFT with two fingers to continue.";
        _properties.SwipeRightText      = "Swipe RIGHT with two fingers to continue.";

        SetPropertiesNative ();
    }

    /// <summary>
    /// Each call builds a fresh AndroidJavaClass handle and writes all seven values, so even a
    /// one-field change resends everything.
    /// </summary>
    void SetPropertiesNative ()
    {
        // As in ShowSwipeGate, there is no plugin to tell in the editor.
        if (Application.isEditor) {
            return;
        }

        AndroidJavaClass pluginClassInstance  = new AndroidJavaClass ("com.privetec.swipegate.SwipeGate");
        // Colors go to the plugin as packed ARGB ints; the Color fields convert implicitly to
        // Color32 when passed to ColorToUInt.
        pluginClassInstance.SetStatic<int> ("_textColor", (int)ColorToUInt(_properties.TextColor));
        pluginClassInstance.SetStatic<int> ("_containerColor", (int)ColorToUInt(_properties.ContainerColor));
        pluginClassInstance.SetStatic<int> ("_backgroundColor", (int)ColorToUInt(_properties.BackgroundColor));
        pluginClassInstance.CallStatic("SetUpString", _properties.SwipeUpText);
        pluginClassInstance.CallStatic("SetDownString", _properties.SwipeDownText);
        pluginClassInstance.CallStatic("SetLeftString", _properties.SwipeLeftText);
        pluginClassInstance.CallStatic("SetRightString", _properties.SwipeRightText);
    }

    /// <summary>
    /// Runs the pass callback if one was given, then clears both callbacks and the busy flag so the
    /// next ShowSwipeGate call is accepted.
    /// </summary>
    private void OnSwipeGatePassed (string msg) {
		if (_passDelegate != null)
			_passDelegate (msg);
		_passDelegate = null;
		_cancelDelegate = null;
		_operationInProgress = false;
    }

    /// <summary>
    /// Mirrors OnSwipeGatePassed for the cancel outcome; the pass callback is dropped without being
    /// run.
    /// </summary>
    private void OnSwipeGateCancelled (string msg) {
		if (_cancelDelegate != null)
			_cancelDelegate (msg);
		_passDelegate = null;
		_cancelDelegate = null;
        _operationInProgress = false;
	}

    /// <summary>
    /// Packs the bytes as alpha, red, green, blue from high to low. The default container color
    /// (0,255,255,255) gives 0xFF00FFFF, which the int cast in SetPropertiesNative turns into
    /// -16711681.
    /// </summary>
    private uint ColorToUInt(Color32 color)
    {
        return (uint)((color.a << 24) | (color.r << 16) | (color.g << 8) | (color.b << 0));
    }
}

}
