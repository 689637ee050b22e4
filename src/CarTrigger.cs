/*
 * Keeps a braking flag that is true while a collider named Car1, Car2 or Car3 is inside this
 * object's trigger.
 */
using ModTool.Interface;
using UnityEngine;

public class CarTrigger : ModBehaviour
{
    public bool IsBrakeTrigger = true;
    public bool IsBraking = false;
    private void OnTriggerEnter(Collider other)
    {
        // Matches by exact object name, so any other or renamed collider leaves the flag
        // unchanged.
        if (other.name == "Car1" || other.name == "Car2" || other.name == "Car3")
        {
            this.IsBraking = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Car1" || other.name == "Car2" || other.name == "Car3")
        {
            this.IsBraking = false;
        }
    }
}
