/*
 * Lets any script trigger ad placements through static calls. Start stores this component's
 * GameObject in a static field, and each static method sends that object a message named after the
 * placement plus "NonStatic"; a component handling that message must sit on the same object. The
 * static methods work only after Start has run on some instance, and a later instance's Start
 * replaces the stored object.
 */
using System;
using UnityEngine;

[Serializable]
public class AdInitializerJS : MonoBehaviour
{
    /// <summary>
    /// Shared by all static calls below; it stays null until an instance's Start assigns it.
    /// </summary>
    [NonSerialized] public static GameObject CurrentgameObject;

    public AdInitializerJS() { }

    public virtual void
    Start() => CurrentgameObject = gameObject;

    public virtual void
    Update()
    {
    }

    public static void
    ShowStartButtonPressAdd() => CurrentgameObject.SendMessage("ShowStartButtonPressAddNonStatic");

    public static void
    ShowGamePlayStartAdd() => CurrentgameObject.SendMessage("ShowGamePlayStartAddNonStatic");

    public static void
    ShowGamePausedAdd() => CurrentgameObject.SendMessage("ShowGamePausedAddNonStatic");

    public static void
    ShowGameCompleteScreenAdd() => CurrentgameObject.SendMessage("ShowGameCompleteScreenAddNonStatic");

    public static void
    ShowGameFaillScreenAdd() => CurrentgameObject.SendMessage("ShowGameFaillScreenAddNonStatic");

    public static void
    ShowBackToMainMenuScreenAdd() => CurrentgameObject.SendMessage("ShowBackToMainMenuScreenAddNonStatic");

    public static void
    ShowSelectionScreenEntredAd() => CurrentgameObject.SendMessage("ShowSelectionScreenEntredAdNonStatic");

    public static void
    ShowGameStartedAdd() => CurrentgameObject.SendMessage("ShowGameStartedAddNonStatic");

    public virtual void
    Main()
    {
    }
}
