using UnityEngine;

public class WheelChanger : MonoBehaviour
{
    public Transform[] wheels;  // wheel model of each car, by car index. Set through inspector.
    public int carIndex;        // set by CarSpawner when it spawns a car

    // Fits the car's wheel model to each wheel collider of the spawned car, as its child, so the
    // wheels go with the car.
    public void StartWheel()
    {
        foreach (string wheel in new[] { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" })
            Instantiate(wheels[carIndex], GameObject.Find("Wheel Colliders/" + wheel).transform);
    }
}
