// Small replacement for the wheel collider script of the Realistic Car Controller asset, which is
// outside code: only the camber that CarSpawner sets, tilting the wheel about its z axis.
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour
{
    public float camber;

    public void WheelCamber()
    {
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, camber);
    }
}
