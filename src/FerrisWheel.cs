/*
 * In FixedUpdate, spins this object by adding SpinSpeed degrees per second to an angle and scaling
 * it by SpinDir on each axis. When flipedwheels is set, 180 degrees is added around y.
 */
using UnityEngine;
using ModTool.Interface;

public class FerrisWheel : ModBehaviour
{
    public Transform Wheel;
    public Vector3 SpinDir = new Vector3(1, 0, 0);
    public int SpinSpeed = 10;
    private float Rot;
    public bool flipedwheels = false;

    void FixedUpdate()
    {
        Wheel = transform;
        Rot += Time.deltaTime * SpinSpeed;

        if (flipedwheels)
        {
            Wheel.localEulerAngles = new Vector3(Rot * SpinDir.x, Rot * SpinDir.y + 180, Rot * SpinDir.z);
        }
        else
        {
            Wheel.localEulerAngles = new Vector3(Rot * SpinDir.x, Rot * SpinDir.y, Rot * SpinDir.z);
        }
        
    }
}
