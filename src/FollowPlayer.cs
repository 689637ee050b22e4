/*
 * Each frame, places this object 10 units above the object named Player_Human and copies only its
 * yaw.
 */
using UnityEngine;
using ModTool.Interface;

public class FollowPlayer : ModBehaviour
{
    Transform PlayerPos;

    // Update is called once per frame
    void Update()
    {
        PlayerPos = GameObject.Find("Player_Human").transform;
        transform.position = new Vector3(PlayerPos.position.x, 10, PlayerPos.position.z);
        transform.eulerAngles = new Vector3(0, PlayerPos.eulerAngles.y, 0);

    }
}
