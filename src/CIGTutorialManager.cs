/*
 * Caps a building's remaining construction time at constructionTime seconds and keeps any shorter
 * time.
 */
using System;
using IXBERO.Core;

public class CIGTutorialManager : Singleton<CIGTutorialManager>
{
    public double constructionTime = 5;

    public void OverrideBuildingConstructionTime(CIGBuilding building)
    {
        building.ConstructionTimeLeft = Math.Min(building.ConstructionTimeLeft, constructionTime);
    }
}
