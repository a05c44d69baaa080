/*
 * A popup bound to one building. When the building is set, the popup copies its info text, and for
 * Activate content it wires confirmation to the building's StartUpgrade. Speedup charges the
 * chosen currency's price, and only when that succeeds does it pay the speed-up profit and end the
 * building's timer.
 */
using IXBERO.Core;

public class BuildingPopupState : PopupState
{
    public CIGBuilding building;

    public void SetBuildingAndContent(CIGBuilding building, CIGEnums.BuildingPopupContent content)
    {
        this.building = building;
        // The text is copied once here, so it does not follow later changes to the building.
        text = building.InfoText();
        if (content == CIGEnums.BuildingPopupContent.Activate)
        {
            onConfirm = () => building.StartUpgrade();
        }
    }

    // A speed-up pays in gold or cash, earns the building's speed-up profit and finishes its timer.
    public void Speedup(string currency)
    {
        // Any name other than "Gold" is charged the cash price.
        decimal cost = currency == "Gold" ? building.SpeedupCostGold : building.SpeedupCostCash;
        CIGGameState.Instance.SpendCurrencies(new Currencies(currency, cost), true, (success, spent) =>
        {
            if (success)
            {
                CIGGameState.Instance.EarnCurrencies(building.SpeedupProfit);
                building.FinishTimer();
            }
        });
    }
}
