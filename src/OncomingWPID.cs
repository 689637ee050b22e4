/*
 * Marker with no members; AllWayPoints collects these as oncoming waypoints.
 */
using UnityEngine;
using ModTool.Interface;

public class OncomingWPID : ModBehaviour
{
}
