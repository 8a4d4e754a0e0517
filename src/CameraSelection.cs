/*
 * Each frame, once SelectedCamera has set a live target, moves this object to the target's
 * position plus Offset; otherwise the object stays where it is.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraSelection : MonoBehaviour
{
    public Vector3 Offset;

    private Transform Target;

    public CameraSelection() { }

    public virtual void
    SelectedCamera(Transform target) => Target = target;

    public virtual void
    Update()
    {
        if (Target)
        {
            transform.position = Target.position + Offset;
        }
    }

    public virtual void
    Main()
    {
    }
}
