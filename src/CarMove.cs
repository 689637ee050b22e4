/*
 * Moves one car along a waypoint route in one of two modes. When roaming, it rebuilds the route
 * every frame from the AllWayPoints on the object named "Precalculate", with starting points first
 * and scene waypoints after. It sets a target speed from short raycasts ahead and behind. It then
 * snaps to the first waypoint found within 10 units, and from there steps the index forward (or
 * backward for oncoming traffic) as each waypoint is reached. When not roaming, it moves in local
 * space through its own Waypoints array and loops back to the start.
 */
using UnityEngine;
using ModTool.Interface;

public class CarMove : ModBehaviour
{
    public bool IsRoaming = false;
    public Transform[] Waypoints;
    public bool AtStartingPos = false;
    public bool OncomingTraffic = false;
    public AllWayPoints AWP;

    /// <summary>
    /// Position in Waypoints of the waypoint the car is heading for. It is wrapped into range at
    /// the start of each frame in both modes.
    /// </summary>
    public int WaypointsIndex;

    public float CarSpeed = 10;
    public bool Braking = false;

    /// <summary>
    /// Counts frames spent chasing the current waypoint. Past 200 the car jumps straight onto it,
    /// and the count resets to 0 whenever a waypoint is reached.
    /// </summary>
    public float FrameWait;

    public Transform[] TempWaypointsPos;
    public Transform[] TempOncomingWaypointsPos;

    /// <summary>
    /// Target speed that CarSpeed eases toward: 1 when braking for a car ahead, 20 when a car is
    /// close behind, otherwise 10.
    /// </summary>
    private float TempSpeed;

    void Update()
    {
        if (IsRoaming)
        {
            // Looked up every frame, so the scene needs an object named Precalculate that carries
            // an AllWayPoints component.
            AWP = GameObject.Find("Precalculate").GetComponent<AllWayPoints>();
            if (!OncomingTraffic)
            {
                Waypoints = new Transform[AWP.StartingPoints.Length + AWP.AllCarWaypoints.Length];

                TempWaypointsPos = new Transform[AWP.AllCarWaypoints.Length];
                // Mathf.Repeat wraps the index into the route length. For example, with 2 starting
                // points and 8 waypoints, an index of 11 becomes 1.
                WaypointsIndex = (int)Mathf.Repeat(WaypointsIndex, AWP.StartingPoints.Length + AWP.AllCarWaypoints.Length);

                for (int i = 0; i < AWP.AllCarWaypoints.Length; i++)
                {
                    TempWaypointsPos[i] = AWP.AllCarWaypoints[i].GetComponent<Transform>();
                }

                // Starting points fill the first slots and the scene waypoints follow them, so
                // index 0 is the first starting point when there is one.
                AWP.StartingPoints.CopyTo(Waypoints, 0);
                TempWaypointsPos.CopyTo(Waypoints, AWP.StartingPoints.Length);
            }
            else
            {
                Waypoints = new Transform[AWP.OncomingStartingPoints.Length + AWP.AllOncoming.Length];

                TempOncomingWaypointsPos = new Transform[AWP.AllOncoming.Length];
                WaypointsIndex = (int)Mathf.Repeat(WaypointsIndex, AWP.OncomingStartingPoints.Length + AWP.AllOncoming.Length);

                for (int i = 0; i < AWP.AllOncoming.Length; i++)
                {
                    TempOncomingWaypointsPos[i] = AWP.AllOncoming[i].GetComponent<Transform>();
                }

                AWP.OncomingStartingPoints.CopyTo(Waypoints, 0);
                TempOncomingWaypointsPos.CopyTo(Waypoints, AWP.OncomingStartingPoints.Length);
            }

            RaycastHit hit;

            // The ray starts 0.8 units above the car's pivot and reaches 3 units ahead.
            if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z), transform.forward, out hit, 3))
            {
                // Only colliders named Car1, Car2 or Car3 whose parent is not this car cause
                // braking. A hit on anything else leaves TempSpeed and Braking as they were last
                // frame.
                if (hit.collider.name == "Car1" || hit.collider.name == "Car2" || hit.collider.name == "Car3")
                {
                    if (hit.collider.transform.parent != this.transform)
                    {
                        TempSpeed = 1;
                        Braking = true;
                    }
                }
             }
            else
            {
                TempSpeed = 10;
                Braking = false;
            }

            RaycastHit hit2;

            // A car close behind raises the target to 20 so this car pulls away, unless braking for
            // a car ahead.
            if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z), -transform.forward, out hit2, 3))
            {
                if (hit2.collider.name == "Car1" || hit2.collider.name == "Car2" || hit2.collider.name == "Car3")
                {
                    if (hit2.collider.transform.parent != this.transform && !Braking)
                    {
                        TempSpeed = 20;                    
                    }
                }
            }
            else if (!Braking)
            {
                // A clear rear resets the target to 10, unless braking for a car ahead.
                TempSpeed = 10;
            }

            // CarSpeed changes by at most 50 units per second, so dropping from 10 to 1 takes
            // about 9 / 50 = 0.18 s.
            CarSpeed = Mathf.MoveTowards(CarSpeed, TempSpeed, Time.deltaTime * 50);
            
            Vector3 NewPos = transform.position;
            Quaternion NewRot = transform.rotation;
            // The heading uses the index as it stands before this frame's steps, so the car turns
            // toward the waypoint it was chasing when the frame began.
            Vector3 RotTo = Waypoints[WaypointsIndex].position - transform.position;

            if (AtStartingPos)
            {
                if (!OncomingTraffic)
                {
                    if (WaypointsIndex == 0)
                    {
                        NewPos = Waypoints[0].position;
                        NewRot = Waypoints[0].rotation;
                        WaypointsIndex++;
                    }
                }
                else
                {
                    if (WaypointsIndex == Waypoints.Length)
                    {
                        NewPos = Waypoints[Waypoints.Length].position;
                        NewRot = Waypoints[Waypoints.Length].rotation;
                        WaypointsIndex--;
                    }
                }

                FrameWait++;

                // More than 0.5 units away, the car moves toward the waypoint at CarSpeed units
                // per second. At 60 fps and speed 10 that is about 0.17 units per frame.
                if (Vector3.Distance(transform.position, Waypoints[WaypointsIndex].position) > 0.5f)
                {
                    // After more than 200 frames on one waypoint, the car is placed on it
                    // directly.
                    if (FrameWait > 200)
                    {
                        NewPos = Waypoints[WaypointsIndex].position;
                    }
                    else
                    {
                        NewPos = Vector3.MoveTowards(transform.position, Waypoints[WaypointsIndex].position, Time.deltaTime * CarSpeed);
                    }
                }
                else if (Vector3.Distance(transform.position, Waypoints[WaypointsIndex].position) < 0.5f)
                {
                    if (!OncomingTraffic)
                    {
                        WaypointsIndex++;
                    }
                    else
                    {
                        WaypointsIndex--;
                    }
                   
                    FrameWait = 0;
                }

            }
            else
            {
                if (!AtStartingPos)
                {
                    if (!OncomingTraffic)
                    {
                        // Until the car has joined the route, one waypoint is tested per frame.
                        // The first one within 10 units becomes the car's position and sets
                        // AtStartingPos; a farther one only advances the index, so finding a place
                        // can take several frames.
                        if (Vector3.Distance(Waypoints[WaypointsIndex].position, transform.position) < 10)
                        {
                            NewPos = Waypoints[WaypointsIndex].position;
                            AtStartingPos = true;
                        }
                        else
                        {
                            WaypointsIndex++;
                        }
                    }
                    else
                    {
                        // Same search as above, stepping backward through the route.
                        if (Vector3.Distance(Waypoints[WaypointsIndex].position, transform.position) < 10)
                        {
                            NewPos = Waypoints[WaypointsIndex].position;
                            AtStartingPos = true;
                        }
                        else
                        {                        
                            WaypointsIndex--;
                        }
                    }
                }

            }

            // Rotation eases toward RotTo at rate 5 per second, and this result is what gets
            // applied to the transform.
            NewRot = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(RotTo, Vector3.up), Time.deltaTime * 5);

            transform.position = NewPos;
            transform.rotation = NewRot;
        }
        else
        {
            // Non-roaming mode uses local space and the car's own Waypoints. The index is wrapped
            // into range first.
            WaypointsIndex = (int)Mathf.Repeat(WaypointsIndex, Waypoints.Length);
            Vector3 NewPos = transform.localPosition;
            Quaternion NewRot = transform.localRotation;

            // MoveTowards lands exactly on the target once a step covers the remaining distance,
            // so this inequality does turn false on arrival.
            if (transform.localPosition != Waypoints[WaypointsIndex].localPosition)
            {
                NewPos = Vector3.MoveTowards(transform.localPosition, Waypoints[WaypointsIndex].localPosition, Time.deltaTime * CarSpeed);
                NewRot = Quaternion.Lerp(transform.localRotation, Waypoints[WaypointsIndex].localRotation, Time.deltaTime * 10);
            }
            else if (transform.position == Waypoints[WaypointsIndex].position)
            {
                WaypointsIndex++;
            }

            // When the step above has just run past the last waypoint, the car is put on the first
            // one this frame. The next frame's wrap then sets the index back to 0.
            if (WaypointsIndex == Waypoints.Length)
            {
                NewPos = Waypoints[0].localPosition;
                NewRot = Waypoints[0].localRotation;
            }

            transform.localPosition = NewPos;
            transform.localRotation = NewRot;
        }
    }
}
