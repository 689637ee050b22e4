/*
 * Each physics step, moves this object to the main camera's position without changing its
 * rotation.
 */
using ModTool.Interface;
using UnityEngine;

public class FollowCamera : ModBehaviour
{
    private void FixedUpdate()
    {
        this.transform.position = Camera.main.transform.position;
    }
}
