using UnityEngine;
using ModTool.Interface;

/// <summary>
/// Marker only; its presence tags a transform as a city-route waypoint.
/// </summary>
public class WayPointID : ModBehaviour
{
}
