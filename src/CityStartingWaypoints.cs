/*
 * Each frame, copies this object's start-line transforms slot by slot into the shared AllWayPoints
 * arrays, which CarMove places at the head of its routes. Each source array needs at least as many
 * entries as its target array.
 */
using UnityEngine;
using ModTool.Interface;

public class CityStartingWaypoints : ModBehaviour
{
    AllWayPoints AWP;
    public Transform[] StartlinePoints;
    public Transform[] OncomingStartlinePoints;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        AWP = GameObject.Find("Precalculate").GetComponent<AllWayPoints>();        
        for (int i = 0; i < AWP.StartingPoints.Length; i++)
        {
            AWP.StartingPoints[i] = StartlinePoints[i];
        }
        for (int j = 0; j < AWP.OncomingStartingPoints.Length; j++)
        {
            AWP.OncomingStartingPoints[j] = OncomingStartlinePoints[j];
        }        
    }
}
