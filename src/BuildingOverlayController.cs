using UnityEngine;

public class BuildingOverlayController : MonoBehaviour
{
    public string infoText = string.Empty;

    // While a timer runs the overlay shows the building's info text.
    public void UpdateOverlay()
    {
        CIGBuilding building = GetComponent<CIGBuilding>();
        infoText = building.InfoRequiresFrequentRefresh ? building.InfoText() : string.Empty;
    }
}
