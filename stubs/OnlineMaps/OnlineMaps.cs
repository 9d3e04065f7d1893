// Stand-in for the map view plug-in and the GPS device: the map keeps its markers and draws nothing;
// the device's position is one value the host sets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OnlineMapsMarkerBase {
	public Vector2 position;
	public string label;
	public object customData;
	public Action<OnlineMapsMarkerBase> OnPress;
}

public class OnlineMapsMarker : OnlineMapsMarkerBase {
	public Texture2D texture;
}

public class OnlineMaps : MonoBehaviour {
	public readonly List<OnlineMapsMarker> markers = new List<OnlineMapsMarker>();

	public static OnlineMaps instance {
		get { return (OnlineMaps)FindObjectsOfType(typeof(OnlineMaps)).FirstOrDefault(); }
	}

	public OnlineMapsMarker AddMarker(Vector2 position, Texture2D texture, string label) {
		return AddMarker(new OnlineMapsMarker { position = position, texture = texture, label = label });
	}

	public OnlineMapsMarker AddMarker(OnlineMapsMarker marker) {
		markers.Add(marker);
		return marker;
	}

	public void RemoveMarker(OnlineMapsMarker marker, bool disposeMarker) {
		markers.Remove(marker);
	}

	public void RemoveAllMarkers() {
		markers.Clear();
	}

	public void Redraw() {
		// Nothing is drawn: the host shows the markers.
	}
}

public class OnlineMapsLocationService : MonoBehaviour {
	// The device's position, set by the host; null until the device first reports.
	public static Vector2? devicePosition;

	public Action<Vector2> OnLocationChanged;
	Vector2? reported;

	public static OnlineMapsLocationService instance {
		get { return (OnlineMapsLocationService)FindObjectsOfType(typeof(OnlineMapsLocationService)).FirstOrDefault(); }
	}

	void Update() {
		if (devicePosition != null && !Equals(devicePosition, reported)) {
			reported = devicePosition;
			if (OnLocationChanged != null) {
				OnLocationChanged(devicePosition.Value);
			}
		}
	}
}
