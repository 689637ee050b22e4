/*
 * Scrolls four groups of cars along local z in looped lanes between -55 and 55. Two groups move
 * toward -z and two toward +z, each with its own speed field. Only the first group slows for
 * obstacles, using a forward raycast from each car.
 */
using UnityEngine;
using ModTool.Interface;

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

    private float TempSpeed;

    // Update is called once per frame
    void Update()
    {
        if (CarsPos.Length > 0)
        {
            foreach (Transform Car in CarsPos)
            {
                RaycastHit hit;

                // Any hit within 10 units of a ray started 1 unit above the car sets the target
                // speed to 1; otherwise it is 10. CarSpeed is shared by the whole group, so each
                // car's check also changes the speed of the cars after it in the same frame.
                if (Physics.Raycast(new Vector3(Car.position.x, Car.position.y + 1f, Car.position.z), Car.forward, out hit, 10))
                {
                    TempSpeed = 1;
                }
                else
                {
                    TempSpeed = 10;
                }

                CarSpeed = Mathf.MoveTowards(CarSpeed, TempSpeed, Time.deltaTime * 50);

                Vector3 NewPos = Car.localPosition;
                NewPos.z -= Time.deltaTime * CarSpeed;
                // Wraps the car to the far end. For example, a car at z = -55.1 reappears at z =
                // 55, and the 0.1 overshoot is dropped.
                if (NewPos.z < -55)
                {
                    NewPos.z = 55;
                }
                Car.localPosition = NewPos;
            }
        }
        if (CarsPos2.Length > 0)
        {
            foreach (Transform Car in CarsPos2)
            {
                Vector3 NewPos = Car.localPosition;
                NewPos.z -= Time.deltaTime * CarSpeed2;
                if (NewPos.z < -55)
                {
                    NewPos.z = 55;
                }
                Car.localPosition = NewPos;
            }
        }
        if (OpposingCarsPos.Length > 0)
        {
            foreach (Transform OpposingCar in OpposingCarsPos)
            {
                Vector3 NewPos = OpposingCar.localPosition;
                NewPos.z += Time.deltaTime * CarSpeed3;
                // Opposing cars wrap the other way, from above 55 back to -55.
                if (NewPos.z > 55)
                {
                    NewPos.z = -55;
                }
                OpposingCar.localPosition = NewPos;
            }
        }
        if (OpposingCarsPos2.Length > 0)
        {
            foreach (Transform OpposingCar in OpposingCarsPos2)
            {
                Vector3 NewPos = OpposingCar.localPosition;
                NewPos.z += Time.deltaTime * CarSpeed4;
                if (NewPos.z > 55)
                {
                    NewPos.z = -55;
                }
                OpposingCar.localPosition = NewPos;
            }
        }
    }
}
