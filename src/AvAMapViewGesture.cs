/// <summary>
/// Gestures of the AvA battle map: the same as on the world map; the AvA view keeps the camera
/// inside the map itself.
/// </summary>
public class AvAMapViewGesture : MapViewGesture
{
	public AvAMapViewGesture(AvAMapView view) : base(view)
	{
	}
}
