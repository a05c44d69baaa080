using System.Collections.Generic;
using IXBEROEngine;
using UnityEngine;

public class CIGVehicleManager : MonoBehaviour
{
    public List<CIGBuilding> spawningBuildings = new List<CIGBuilding>();

    // A building spawns vehicles while it stands built, has a vehicle type and a road beside it.
    public void BuildingStateChanged(GridTile tile)
    {
        CIGBuilding building = tile.GetComponent<CIGBuilding>();
        spawningBuildings.Remove(building);
        if (building.state == CIGEnums.BuildingState.Normal &&
            building.spawnsVehicleType != PCIS.VehicleType.None &&
            building.GetClosestRoadType() != PCIS.RoadType.None)
        {
            spawningBuildings.Add(building);
        }
    }
}
