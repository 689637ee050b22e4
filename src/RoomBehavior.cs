using System.Linq;
using UnityEngine;
using ModTool.Interface;

/// <summary>
/// Sits at a track piece's exit and spawns the next piece there, under the room parent: the seed's
/// next piece while building from a seed, else a piece picked with RngChance while precalculating or
/// once the player has entered this piece. Each piece spawns once, then turns itself off.
/// </summary>
public class RoomBehavior : ModBehaviour
{
    public bool CanSpawnRoom = true;
    public GameObject SpawnedRoom;
    public bool EnteredRoom = false;
    public bool NewSpawnedRoom = false;

    void Update()
    {
        PreCalculate Pre = GameObject.Find("Precalculate").GetComponent<PreCalculate>();

        if (!CanSpawnRoom || !IsTrackEnd(Pre))
        {
            return;
        }

        GameObject NextPiece = null;

        if (Pre.GenerateFromSeed)
        {
            // A seed ID that matches no piece is passed over.
            while (NextPiece == null && Pre.CurrSeedArrayIndex < Pre.SeedArray.Length)
            {
                string Id = Pre.SeedArray[Pre.CurrSeedArrayIndex++];
                NextPiece = Pre.TrackPieces.FirstOrDefault(piece => piece.GetComponent<ObjectID>().GOID == Id);
            }
        }
        else if (Pre.PrecalculateBool || EnteredRoom)
        {
            // Any piece but the starting line.
            NextPiece = Pre.TrackPieces[Pre.RngChance % (Pre.TrackPieces.Length - 1) + 1];
        }

        if (NextPiece == null)
        {
            return;
        }

        SpawnedRoom = Instantiate(NextPiece, transform.position, transform.rotation, Pre.TheRoomParent.transform);
        NewSpawnedRoom = true;
        CanSpawnRoom = false;
        enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player_Human")
        {
            EnteredRoom = true;
        }
    }

    // Walks the track from the starting line through each spawned piece; a piece that is not its
    // end, such as one of a track being replaced this frame, spawns nothing.
    bool IsTrackEnd(PreCalculate Pre)
    {
        RoomBehavior Room = Pre.StartingRoom.GetComponentInChildren<RoomBehavior>();
        while (Room != this && Room.SpawnedRoom != null && Room.SpawnedRoom.GetComponent<ObjectID>() != null)
        {
            Room = Room.SpawnedRoom.GetComponentInChildren<RoomBehavior>();
        }
        return Room == this;
    }
}
