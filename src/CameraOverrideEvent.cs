/// <summary>
/// Callback signature for camera override events, given the affected override instance.
/// </summary>
public delegate void CameraOverrideEvent(CameraOverrideInstance overrideInstance);
