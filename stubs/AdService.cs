// Stands in for the ad network's side of the game, which is not rebuilt here: the eight placements that
// AdInitializerJS and TruckGamePlay ask for by message. Each shows its placement by logging it.
using System.Runtime.CompilerServices;
using UnityEngine;

public class AdService : MonoBehaviour
{
    private static void Show([CallerMemberName] string placement = null) => Debug.Log("Ad shown: " + placement);
    public void ShowStartButtonPressAddNonStatic() => Show();
    public void ShowGamePlayStartAddNonStatic() => Show();
    public void ShowGamePausedAddNonStatic() => Show();
    public void ShowGameCompleteScreenAddNonStatic() => Show();
    public void ShowGameFaillScreenAddNonStatic() => Show();
    public void ShowBackToMainMenuScreenAddNonStatic() => Show();
    public void ShowSelectionScreenEntredAdNonStatic() => Show();
    public void ShowGameStartedAddNonStatic() => Show();
}
