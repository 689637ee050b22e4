/*
 * Assembles a fixed test scene from bare GameObjects and components, then drives it one text
 * command at a time. The constructor resets the engine first so that each Game starts from an
 * empty scene. It then wires the precalculation object to its menu text fields, registers four
 * track pieces as prefabs and places a copy of the first. Last, it lays out the player, cameras,
 * pause menu, wheels, city route, cars and cross road at fixed coordinates. Do maps a command to a
 * field write or a call on these components and steps a frame, and Show reads the resulting state
 * back as text.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Globalization = System.Globalization;

// Does the game's part for the mod: builds the one scene its scripts expect, runs the frames and
// passes the player's input on, a command line at a time.
public class Game
{
    public PreCalculate Pre;
    public AllWayPoints Ways;
    public PauseDetection Pause;
    public GameObject Player, MainCamera, SpawnerCamera, Menu, Follower, Marker;
    public CarMove CarA, CarB, OncomingCar, LocalCar;
    public CrossRoadCars Lanes;
    public CarTrigger BrakeZone;
    public FerrisWheel Wheel, FlippedWheel;

    public Game()
    {
        // Must run before anything is made: the engine's object list is static, so without this a
        // second Game would still see the first one's objects.
        Engine.Reset();
        // Numbers are read and shown the same way on every machine.
        Globalization.CultureInfo.CurrentCulture = Globalization.CultureInfo.InvariantCulture;
        GameObject precalculate = new GameObject("Precalculate");
        Pre = precalculate.AddComponent<PreCalculate>();
        Ways = precalculate.AddComponent<AllWayPoints>();
        Pre.PreCalculateOnReset = true;
        Pre.TheRoomParent = new GameObject("RoomParent");
        Menu = new GameObject("MenuCanvas");
        // Make parents these three to Menu, so they go inactive along with the menu object.
        Pre.textField = Make("SeedText", Menu, 0, 0, 0).AddComponent<Text>();
        Pre.SpawnNumSettings = Make("MaxRoomsText", Menu, 0, 0, 0).AddComponent<Text>();
        Pre.GenSeedResults = Make("SeedResults", Menu, 0, 0, 0).AddComponent<InputField>();

        // Track pieces: the starting line, a straight, a right and a left bend, each 10 long.
        Pre.TrackPieces = new[] { Piece("0", 0, 0), Piece("1", 0, 0), Piece("2", 1.3f, 15), Piece("3", -1.3f, -15) };
        // The tag marks the starting-line piece, and the copy placed below keeps it because
        // Instantiate copies tags.
        Pre.TrackPieces[0].tag = "GameController";
        // MakePrefab takes each piece and its children out of the scene's object list, so Find,
        // FindObjectsOfType and frames skip them. They serve only as originals for Instantiate.
        Array.ForEach(Pre.TrackPieces, Engine.MakePrefab);
        // This copy is the only live piece at start, and its Exit child carries the RoomBehavior
        // that spawns the next one.
        UnityEngine.Object.Instantiate(Pre.TrackPieces[0], Vector3.zero, Quaternion.identity);

        // RoomBehavior.OnTriggerEnter compares against this exact name, so renaming the player
        // means no piece is ever marked as entered.
        Player = Make("Player_Human", null, 0, 0, 0);
        // A solid 2 by 4 box. Overlapping a piece's exit trigger still sends OnTriggerEnter to
        // both sides, because a pair needs only one trigger.
        Body(Player, 2, 4);
        // Parented to the player, so it stays 3 up and 8 behind it and turns with it.
        MainCamera = Make("Main Camera", Player, 0, 3, -8);
        MainCamera.tag = "MainCamera";
        MainCamera.AddComponent<Camera>();
        SpawnerCamera = Make("SpawnerCamera", null, 0, 20, 0);
        SpawnerCamera.AddComponent<Camera>().orthographicSize = 100;
        Pause = Make("PauseMenu", null, 0, 0, 0).AddComponent<PauseDetection>();
        Pause.MenuCanvas = new[] { Menu };
        Pause.SpawnerCamera = SpawnerCamera;
        // Every layer but layer 8. Since 1 << 8 is 256, the mask reads -257 as an int.
        Pause.CameraMask = ~(1 << 8);
        Follower = Make("FollowCamera", null, 0, 0, 0);
        Follower.AddComponent<FollowCamera>();
        Marker = Make("PlayerMarker", null, 0, 10, 0);
        Marker.AddComponent<FollowPlayer>();
        Wheel = Make("FerrisWheel", null, 60, 20, -40).AddComponent<FerrisWheel>();
        FlippedWheel = Make("FerrisWheelFlipped", null, 90, 20, -40).AddComponent<FerrisWheel>();
        FlippedWheel.flipedwheels = true;

        // The city: a loop of 15-unit legs from its start line, and an oncoming lane beside it.
        GameObject city = Make("City", null, 0, 0, 0);
        CityStartingWaypoints starts = city.AddComponent<CityStartingWaypoints>();
        Ways.StartingPoints = new Transform[1];
        Ways.OncomingStartingPoints = new Transform[1];
        starts.StartlinePoints = new[] { Make("StartLine", city, -300, 0, 0).transform };
        // Placed 4 units to the side of the start line and turned 180 degrees, so it faces against
        // the main route.
        starts.OncomingStartlinePoints = new[] { Make("OncomingStartLine", city, -296, 0, 0, 180).transform };
        // Five waypoints 15 apart, in creation order. They run up x = -300 to z 30, across to x
        // -285 and back down to z 0, closing a 15 by 30 loop with the start line at (-300, 0).
        foreach ((float x, float z) in new[] { (-300f, 15f), (-300f, 30f), (-285f, 30f), (-285f, 15f), (-285f, 0f) })
        {
            Make("Waypoint", city, x, 0, z).AddComponent<WayPointID>();
        }
        foreach (float z in new[] { 15f, 30f, 45f })
        {
            Make("OncomingWaypoint", city, -296, 0, z, 180).AddComponent<OncomingWPID>();
        }
        CarA = Car("RoamingCarA", "Car1", -300, 5, 0, false);
        CarB = Car("RoamingCarB", "Car2", -300, 2, 0, false);
        // Car B is already on its route, just ahead of car A.
        CarB.AtStartingPos = true;
        // Placed at z 33, between the oncoming waypoints at 30 and 45, facing 180 like them.
        OncomingCar = Car("OncomingCar", "Car3", -296, 33, 180, true);
        // The zone's 4 by 1 trigger spans x -302 to -298 and z 11.5 to 12.5. That puts it ahead of
        // both roaming cars and short of the first waypoint at z 15.
        BrakeZone = Make("BrakeZone", null, -300, 0, 12).AddComponent<CarTrigger>();
        Body(BrakeZone.gameObject, 4, 1).isTrigger = true;

        GameObject carousel = Make("Carousel", null, -250, 0, 0);
        // Unlike the cars built by Car, this one has no collider child and IsRoaming is not set
        // here. Its waypoints are local to the carousel at x -250, so in the world they lie at x
        // -250, -240 and -240.
        LocalCar = Make("LocalCar", carousel, 0, 0, 0).AddComponent<CarMove>();
        LocalCar.Waypoints = new[] { Make("LocalWaypoint", carousel, 0, 0, 0).transform, Make("LocalWaypoint", carousel, 10, 0, 0).transform, Make("LocalWaypoint", carousel, 10, 0, 10, 90).transform };

        // The cross road: one car in each of the four lanes, and a barrier ahead of the first lane.
        GameObject crossRoad = Make("CrossRoad", null, -200, 0, 0);
        Lanes = crossRoad.AddComponent<CrossRoadCars>();
        Lanes.CarsPos = new[] { Make("LaneCar1", crossRoad, 0, 0, 15, 180).transform };
        Lanes.CarsPos2 = new[] { Make("LaneCar2", crossRoad, 4, 0, 40, 180).transform };
        Lanes.OpposingCarsPos = new[] { Make("LaneCar3", crossRoad, -4, 0, -40).transform };
        Lanes.OpposingCarsPos2 = new[] { Make("LaneCar4", crossRoad, -8, 0, 0).transform };
        (Lanes.CarSpeed, Lanes.CarSpeed2, Lanes.CarSpeed3, Lanes.CarSpeed4) = (10, 20, 20, 10);
        // Writing one component of size works because size is a public field of BoxCollider here.
        // The barrier ends up a solid box 4 wide, 2 high and 1 long at the cross road's origin,
        // with its center still 0.5 up.
        Body(Make("Barrier", crossRoad, 0, 0, 0), 4, 1).size.y = 2;
    }

    /// <summary>
    /// Sets local values, so with a parent the coordinates and heading are relative to it. A null
    /// parent leaves the object at the root, where local equals world. Heading is a turn in degrees
    /// about the vertical axis.
    /// </summary>
    public static GameObject Make(string name, GameObject parent, float x, float y, float z, float heading = 0)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform, false);
        made.transform.localPosition = new Vector3(x, y, z);
        made.transform.localEulerAngles = new Vector3(0, heading, 0);
        return made;
    }

    /// <summary>
    /// Makes a solid box, width by length on the ground plane and 1 high, raised by half its height
    /// so its bottom sits at the owner's origin. Callers set isTrigger or resize it afterward.
    /// </summary>
    public static BoxCollider Body(GameObject owner, float width, float length)
    {
        BoxCollider body = owner.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.5f, 0);
        body.size = new Vector3(width, 1, length);
        return body;
    }

    // A piece: its root holds its ID; the exit holds the spawner and a trigger over the piece.
    static GameObject Piece(string id, float exitX, float turn)
    {
        GameObject piece = Make("Piece" + id, null, 0, 0, 0);
        piece.AddComponent<ObjectID>().GOID = id;
        // The exit sits 10 ahead of the root and exitX to the side, turned by turn degrees, so a
        // piece spawned at it continues from there. For example, each bend shifts 1.3 sideways and
        // turns 15 degrees.
        GameObject exit = Make("Exit", piece, exitX, 0, 10, turn);
        exit.AddComponent<RoomBehavior>();
        BoxCollider zone = Body(exit, 8, 10);
        // Moving the center 5 back makes the 8 by 10 trigger cover z 0 to 10 in the exit's own
        // frame. That is the piece itself, from root to exit, not the space beyond it.
        zone.center = new Vector3(0, 0.5f, -5);
        zone.isTrigger = true;
        return piece;
    }

    public static CarMove Car(string name, string body, float x, float z, float heading, bool oncoming)
    {
        GameObject car = Make(name, null, x, 0, z, heading);
        // The collider sits on the child named by body. Trigger messages therefore go to that
        // child's behaviours, not to the CarMove on the parent.
        Body(Make(body, car, 0, 0, 0), 1.6f, 3);
        CarMove move = car.AddComponent<CarMove>();
        move.IsRoaming = true;
        move.OncomingTraffic = oncoming;
        return move;
    }

    // The track in placement order.
    public ObjectID[] Pieces => UnityEngine.Object.FindObjectsOfType<ObjectID>().Reverse().ToArray();

    // Runs one command line and returns what it shows; each command but frames and show takes a frame.
    public string Do(string line)
    {
        // Runs of spaces collapse here. An empty line would leave words empty and words[0] would
        // throw, so Program skips blank lines.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames":
                // A count of zero or less runs no frame, and a missing count throws.
                for (int i = int.Parse(words[1]); i > 0; i--)
                {
                    Engine.Frame();
                }
                return "";
            case "show":
                return Show();
            case "press":
                // Names must match KeyCode members exactly, case included. An unknown name throws
                // before any key is pressed, because ToArray parses them all first.
                KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
                Array.ForEach(keys, Input.Press);
                // This is the only frame the keys are held for; the case returns before the shared
                // frame at the end.
                Engine.Frame();
                Array.ForEach(keys, Input.Release);
                return "";
            case "seed":
                // The rest of the line is rejoined with single spaces, so a multi-word value
                // survives with its gaps normalized.
                Pre.textField.text = string.Join(" ", words.Skip(1));
                break;
            case "maxrooms":
                Pre.SpawnNumSettings.text = string.Join(" ", words.Skip(1));
                break;
            case "create":
                Pre.CreateFromSeed();
                break;
            case "setmax":
                Pre.SetMaxRooms();
                break;
            case "hide":
                Pause.HideMenu();
                break;
            case "move":
                // Sets the world position on the ground plane, with heading 0 when the third
                // number is left out. float.Parse follows the invariant culture set in the
                // constructor, so the decimal separator is a dot.
                Player.transform.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                Player.transform.eulerAngles = new Vector3(0, words.Length > 3 ? float.Parse(words[3]) : 0, 0);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        // Setter commands take effect and get their reaction within this one frame.
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Reads state only and runs no frame. Pieces is queried twice, each time fresh from the scene.
    /// The lanes line gives each lane's first car position along z, local to the cross road.
    /// </summary>
    string Show()
    {
        Camera spawner = SpawnerCamera.GetComponent<Camera>();
        Transform[] lanes = { Lanes.CarsPos[0], Lanes.CarsPos2[0], Lanes.OpposingCarsPos[0], Lanes.OpposingCarsPos2[0] };
        return $"seed result: {Pre.GenSeedResults.text}\nmax rooms {Pre.MaxRooms}, pieces {Pieces.Length}:\n"
            + string.Concat(Pieces.Select(p => $"  {p.GOID} at {p.transform.position} heading {p.transform.eulerAngles.y:F0}\n"))
            + $"menu {(Menu.activeSelf ? "on" : "off")}, cursor {(Cursor.visible ? "visible" : "hidden")}\n"
            + $"spawner camera: size {spawner.orthographicSize:F1}, rect {spawner.rect.width:F2}x{spawner.rect.height:F2}, at {SpawnerCamera.transform.position}, heading {SpawnerCamera.transform.eulerAngles.y:F1}\n"
            + $"main camera: at {MainCamera.transform.position}, heading {MainCamera.transform.eulerAngles.y:F1}, culling mask {MainCamera.GetComponent<Camera>().cullingMask}\n"
            + $"follow camera: at {Follower.transform.position}; follow player: at {Marker.transform.position}, heading {Marker.transform.eulerAngles.y:F1}\n"
            + $"wheels: {Wheel.transform.localEulerAngles}, flipped {FlippedWheel.transform.localEulerAngles}\n"
            + string.Concat(new[] { CarA, CarB, OncomingCar, LocalCar }.Select(c => $"{c.name}: at {c.transform.position}, speed {c.CarSpeed:F1}, braking {c.Braking}, waypoint {c.WaypointsIndex}\n"))
            + $"lanes at z {string.Join(", ", lanes.Select(l => $"{l.localPosition.z:F1}"))}, lane 1 speed {Lanes.CarSpeed:F1}; brake zone IsBraking {BrakeZone.IsBraking}\n";
    }
}
