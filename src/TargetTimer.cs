/*
 * After StartTimer, counts TimeLeft down by each frame's scaled delta, so it pauses while
 * timeScale is zero. At zero or below it stops and sends TimesUp to GamePlay once.
 */
using System;
using UnityEngine;

[Serializable]
public class TargetTimer : MonoBehaviour
{
    public GameObject GamePlay;

    public float TimeLeft;

    private bool isRunning;

    public TargetTimer() { }

    public virtual void
    StartTimer(float time)
    {
        TimeLeft = time;
        isRunning = true;
    }

    public virtual void
    Update()
    {
        if (isRunning)
        {
            TimeLeft -= Time.deltaTime;
            if (TimeLeft <= 0f)
            {
                isRunning = false;
                GamePlay.SendMessage("TimesUp");
            }
        }
    }

    public virtual void
    Main()
    {
    }
}
