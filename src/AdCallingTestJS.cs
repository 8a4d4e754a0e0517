/*
 * Instance wrappers over the static ad calls of AdInitializerJS. Each public method forwards
 * unchanged to the static method of the same name, and that method messages the stored
 * AdInitializer object. These calls therefore depend on some AdInitializerJS having run Start
 * first.
 */
using System;
using UnityEngine;

[Serializable]
public class AdCallingTestJS : MonoBehaviour
{
    public AdCallingTestJS() { }

    public virtual void
    Start()
    {
    }

    public virtual void
    Update()
    {
    }

    public virtual void
    ShowStartButtonPressAdd() => AdInitializerJS.ShowStartButtonPressAdd();

    public virtual void
    ShowGamePlayStartAdd() => AdInitializerJS.ShowGamePlayStartAdd();

    public virtual void
    ShowGamePausedAdd() => AdInitializerJS.ShowGamePausedAdd();

    public virtual void
    ShowGameCompleteScreenAdd() => AdInitializerJS.ShowGameCompleteScreenAdd();

    public virtual void
    ShowGameFaillScreenAdd() => AdInitializerJS.ShowGameFaillScreenAdd();

    public virtual void
    ShowBackToMainMenuScreenAdd() => AdInitializerJS.ShowBackToMainMenuScreenAdd();

    public virtual void
    ShowSelectionScreenEntredAd() => AdInitializerJS.ShowSelectionScreenEntredAd();

    public virtual void
    ShowGameStartedAdd() => AdInitializerJS.ShowGameStartedAdd();

    public virtual void
    Main()
    {
    }
}
