/*
 * Makes a wheel mesh follow a WheelCollider on another object, spinning it by the collider's rpm
 * and moving it to the collider's world position each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelColliderSync : MonoBehaviour
{
    private WheelCollider TyreWheelCollider;

    public GameObject TyreWheelColliderGameObject;

    public WheelColliderSync() { }

    public virtual void
    Start() => TyreWheelCollider = TyreWheelColliderGameObject.GetComponent<WheelCollider>();

    public virtual void
    Update()
    {
        // rpm / 60 * 360 gives degrees per second, so 120 rpm over a 0.02 s frame turns 14.4
        // degrees.
        transform.Rotate(TyreWheelCollider.rpm / 60 * 360 * Time.deltaTime, 0f, 0f);
        TyreWheelCollider.GetWorldPose(out Vector3 position, out Quaternion rotation);
        transform.position = position;
    }

    public virtual void
    Main()
    {
    }
}
