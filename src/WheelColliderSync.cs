using System;
using UnityEngine;

[Serializable]
public class WheelColliderSync : MonoBehaviour
{
    private WheelCollider TyreWheelCollider;

    public GameObject TyreWheelColliderGameObject;

    public WheelColliderSync() { }

    public virtual void
    Start() => TyreWheelCollider = (WheelCollider) TyreWheelColliderGameObject.GetComponent(typeof(WheelCollider));

    public virtual void
    Update()
    {
        transform.Rotate(TyreWheelCollider.rpm / 60 * 360 * Time.deltaTime, 0f, 0f);
        transform.position = TyreWheelColliderGameObject.transform.position - TyreWheelColliderGameObject.transform.up * TyreWheelCollider.suspensionDistance;
    }

    public virtual void
    Main()
    {
    }
}
