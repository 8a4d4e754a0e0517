/*
 * Puts one torque on every drive wheel from two flags: zero while the race flag is off, otherwise
 * MotorTorque, negated in reverse. Each button method changes its flag and reapplies torque, so
 * toggling gear while pressed turns 50 into -50 at once.
 */
using System;
using UnityEngine;

[Serializable]
public class RickShawController : MonoBehaviour
{
    public WheelCollider[] DriveWheels;

    public float MotorTorque;

    public bool isReverseGear;

    private bool isRacePressed;

    public RickShawController() { }

    public virtual void
    ToggleGear()
    {
        isReverseGear = !isReverseGear;
        ApplyTorque();
    }

    public virtual void
    RaceDidPressed()
    {
        isRacePressed = true;
        ApplyTorque();
    }

    public virtual void
    RaceDidUnPressed()
    {
        isRacePressed = false;
        ApplyTorque();
    }

    public virtual void
    ApplyTorque()
    {
        float torque = !isRacePressed ? 0f : isReverseGear ? -MotorTorque : MotorTorque;
        for (int i = 0; i < DriveWheels.Length; i++)
        {
            DriveWheels[i].motorTorque = torque;
        }
    }

    public virtual void
    Main()
    {
    }
}
