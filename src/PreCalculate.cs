/*
 * Builds a seed string from generated track pieces and resets generation. Each frame it gathers
 * the RoomBehavior children of RoomParent and every ObjectID in the scene. Once the ObjectID count
 * reaches CurrMaxRooms, it appends their GOIDs to Seed, space-separated and in reversed find
 * order; at any other count Seed is cleared. Shift+R, after a seed is complete, destroys the
 * generated pieces and re-arms the starting room to build again. CreateFromSeed starts a rebuild
 * whose size comes from the typed seed.
 */
using UnityEngine;
using UnityEngine.UI;
using ModTool.Interface;

public class PreCalculate : ModBehaviour
{
    public int CurrMaxRooms;

    public bool PrecalculateBool = true;
    public RoomBehavior[] SpawnedRooms;
    public ObjectID[] SpawnedRoomIds;
    public string[] AllGOIds;

    public float SpawnTimer;
    public GameObject TheRoomParent;
    public GameObject StartingRoom;
    public string Seed;
    public bool PreCalculateOnReset = false;
    public int MaxRooms = 50;
    public bool GeneratedSeed = false;
    public bool GenerateFromSeed = false;
    public bool FullSeed = false;
    public GameObject[] TrackPieces;

    public string SeedInput;
    public bool testbutton = false;
    public string[] SeedArray;
    public string[] GeneratedSeedArray;
    public int CurrSeedArrayIndex = 0;
    GameObject SpawnedTP;

    public Text textField;
    public Text SpawnNumSettings;
    public InputField GenSeedResults;
    public int RngChance;
    public int number = 50;


    public void Start()
    {
        // The target count is two more than MaxRooms; for example, MaxRooms 50 expects 52
        // ObjectIDs.
        CurrMaxRooms = MaxRooms + 2;
    }


    public void SetMaxRooms()
    {
        // Text that is not a number leaves MaxRooms unchanged, though number is still set to 0 by
        // TryParse.
        if (int.TryParse(SpawnNumSettings.text, out number))
        {
            MaxRooms = number;
        }
    }

    public void CreateFromSeed()
    {
        GenerateFromSeed = true;
        GeneratedSeed = false;

        CurrSeedArrayIndex = 1;

        testbutton = false;

        foreach (ObjectID id in SpawnedRoomIds)
        {
            Destroy(id.gameObject);
        }

        StartingRoom = Instantiate(TrackPieces[0], Vector3.zero, Quaternion.identity);

        testbutton = false;

        // In seed mode, the target count is the number of space-separated entries in the typed
        // seed.
        CurrMaxRooms = SeedArray.Length;
    }

    void Update()
    {
        // RngChance cycles through 1 to 10, because Repeat maps 10 to 0 before the increment.
        RngChance = (int)Mathf.Repeat(RngChance, 10);

        RngChance++;

        // Requires an object tagged GameController; that object is renamed StartingLine every
        // frame.
        StartingRoom = GameObject.FindWithTag("GameController");
        StartingRoom.name = "StartingLine";

        SeedInput = textField.text;

        GenSeedResults.text = Seed;

        if (testbutton)
        {
            CreateFromSeed();
        }

        if (TheRoomParent == null)
        {
            TheRoomParent = GameObject.Find("RoomParent");
        }

        SpawnedRooms = TheRoomParent.GetComponentsInChildren<RoomBehavior>();

        SpawnedRoomIds = FindObjectsOfType(typeof(ObjectID)) as ObjectID[];

        SeedArray = SeedInput.Split(' ');

        GeneratedSeedArray = Seed.Split(' ');

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.R) && GeneratedSeed)
        {
            CurrMaxRooms = MaxRooms + 2;

            foreach (Transform junk in TheRoomParent.transform)
            {
                GameObject.Destroy(junk.gameObject);
            }
            // The destroyed pieces no longer count toward MaxRooms below.
            SpawnedRooms = new RoomBehavior[0];

            // Re-arms the starting room's RoomBehavior so it can spawn a new first room.
            StartingRoom.GetComponentInChildren<RoomBehavior>().enabled = true;
            StartingRoom.GetComponentInChildren<RoomBehavior>().CanSpawnRoom = true;
            StartingRoom.GetComponentInChildren<RoomBehavior>().SpawnedRoom = null;
            StartingRoom.GetComponentInChildren<RoomBehavior>().EnteredRoom = false;
            StartingRoom.GetComponentInChildren<RoomBehavior>().NewSpawnedRoom = false;

            GenerateFromSeed = false;
            GeneratedSeed = false;
            FullSeed = false;

            if (PreCalculateOnReset)
            {
                PrecalculateBool = true;
            }
        }

        System.Array.Reverse(SpawnedRoomIds);

        for (int i = 0; i < SpawnedRoomIds.Length; i++)
        {
            if (SpawnedRoomIds.Length >= CurrMaxRooms)
            {
                // GeneratedSeedArray was split before this loop. With 3 pieces, a full Seed "a b c
                // " splits into 4 entries, the last one empty. Since 4 > 3, the next frame marks
                // the seed done and removes the trailing space.
                if (GeneratedSeedArray.Length > SpawnedRoomIds.Length && !GeneratedSeed)
                {
                    GeneratedSeed = true;
                    Seed = Seed.Substring(0, Seed.Length - 1);
                }
                if (!GeneratedSeed)
                {
                    Seed = Seed + SpawnedRoomIds[i].GetComponentInChildren<ObjectID>().GOID + " ";
                }
            }
        }

        // Seed survives only while the count equals CurrMaxRooms exactly.
        if (SpawnedRoomIds.Length != CurrMaxRooms)
        {
            Seed = string.Empty;
        }

        for (int i = 0; i < SpawnedRooms.Length; i++)
        {
            // Rooms without a SpawnedRoom get this object, so every room found has one after this
            // loop.
            if (SpawnedRooms[i].SpawnedRoom == null)
            {
                SpawnedRooms[i].SpawnedRoom = this.gameObject;
            }
        }

        // PrecalculateBool goes false once more than MaxRooms rooms exist. Shift+R turns it back
        // on only when PreCalculateOnReset is set.
        if (SpawnedRooms.Length > MaxRooms)
        {
            PrecalculateBool = false;
        }
    }
}
