/*
 * Each frame, gathers every WayPointID and OncomingWPID in the scene into reversed arrays, which
 * CarMove joins into its routes, and records the waypoint index of each roaming CarMove.
 */
using UnityEngine;
using ModTool.Interface;

public class AllWayPoints : ModBehaviour
{
    public Transform[] StartingPoints;
    public Transform[] OncomingStartingPoints;

    public WayPointID[] AllCarWaypoints;
    public OncomingWPID[] AllOncoming;

    public int[] UsedIndexs;
    public CarMove[] ImportantCars;

    // Update is called once per frame
    void Update()
    {

        AllCarWaypoints = FindObjectsOfType(typeof(WayPointID)) as WayPointID[];
        System.Array.Reverse(AllCarWaypoints);

        AllOncoming = FindObjectsOfType(typeof(OncomingWPID)) as OncomingWPID[];
        System.Array.Reverse(AllOncoming);

        ImportantCars = FindObjectsOfType(typeof(CarMove)) as CarMove[];
        // Slot i belongs to ImportantCars[i]. Cars that are not roaming keep 0.
        UsedIndexs = new int[ImportantCars.Length];

        for (int i = 0; i < ImportantCars.Length; i++)
        {
            if (ImportantCars[i].IsRoaming)
            {
                UsedIndexs[i] = ImportantCars[i].WaypointsIndex;
            }
        }

    }
}
