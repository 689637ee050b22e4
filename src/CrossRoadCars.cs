using UnityEngine;
using ModTool.Interface;

/// <summary>
/// Four groups of cars slide along local z and wrap across -55 to 55, so each lane loops within a
/// 110 unit stretch.
/// </summary>
public class CrossRoadCars : ModBehaviour
{
    public Transform[] CarsPos;
    public Transform[] CarsPos2;
    public Transform[] OpposingCarsPos;
    public Transform[] OpposingCarsPos2;

    public float CarSpeed;
    public float CarSpeed2;
    public float CarSpeed3;
    public float CarSpeed4;

    private float TempSpeed1;

    // Update is called once per frame
    void Update()
    {
        if (CarsPos.Length > 0)
        {
            foreach (Transform Cars in CarsPos)
            {
                RaycastHit hit;

                // Any collider within 10 units ahead, not just cars, slows this group.
                if (Physics.Raycast(new Vector3(Cars.position.x, Cars.position.y + 1f, Cars.position.z), Cars.forward, out hit, 10))
                {
                    TempSpeed1 = 1;
                }
                else
                {
                    TempSpeed1 = 10;
                }

                // CarSpeed is one value shared by the whole first group, so one blocked car slows
                // every car in it.
                CarSpeed = Mathf.MoveTowards(CarSpeed, TempSpeed1, Time.deltaTime * 50);

                Vector3 NewPos = new Vector3(Cars.localPosition.x, Cars.localPosition.y, Cars.localPosition.z);
                NewPos.z -= Time.deltaTime * CarSpeed;
                // Moving cars jump from below -55 to exactly 55, dropping the overshoot.
                if (NewPos.z < -55)
                {
                    NewPos.z = 55;
                }
                Cars.localPosition = NewPos;
            }
        }
        // The other three groups move at a fixed inspector speed and never brake.
        if (CarsPos2.Length > 0)
        {
            foreach (Transform Cars2 in CarsPos2)
            {
                Vector3 NewPos = new Vector3(Cars2.localPosition.x, Cars2.localPosition.y, Cars2.localPosition.z);
                NewPos.z -= Time.deltaTime * CarSpeed2;
                if (NewPos.z < -55)
                {
                    NewPos.z = 55;
                }
                Cars2.localPosition = NewPos;
            }
        }
        if (OpposingCarsPos.Length > 0)
        {
            foreach (Transform OpC in OpposingCarsPos)
            {
                Vector3 NewPos2 = new Vector3(OpC.localPosition.x, OpC.localPosition.y, OpC.localPosition.z);
                NewPos2.z += Time.deltaTime * CarSpeed3;
                // Opposing groups move toward +z and wrap the other way.
                if (NewPos2.z > 55)
                {
                    NewPos2.z = -55;
                }
                OpC.localPosition = NewPos2;
            }
        }
        if (OpposingCarsPos2.Length > 0)
        {
            foreach (Transform OpC2 in OpposingCarsPos2)
            {
                Vector3 NewPos2 = new Vector3(OpC2.localPosition.x, OpC2.localPosition.y, OpC2.localPosition.z);
                NewPos2.z += Time.deltaTime * CarSpeed4;
                if (NewPos2.z > 55)
                {
                    NewPos2.z = -55;
                }
                OpC2.localPosition = NewPos2;
            }
        }
    }
}
