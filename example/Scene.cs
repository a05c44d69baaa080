/*
 * Creates the scene's objects from code and wires their components together. BuildIsland makes a
 * click manager and an island that carries the island state, the grid and the vehicle manager.
 * BuildRoad and BuildCinemaPrefab both start from BuildTile's object with a tile and a sprite
 * renderer. The road is placed on the island's grid at once, while the cinema is returned unplaced
 * for copying. BuildBuySign puts a sign under the island and a hidden chest under the sign.
 */
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;

// The scene objects as the editor scene holds them, with their prefab settings.
public static class Scene
{
    public static GameObject BuildIsland()
    {
        new GameObject("ClickManager").AddComponent<RaldeVioClickManager>();
        GameObject island = new GameObject("Island");
        island.AddComponent<CIGIslandState>();
        island.AddComponent<Grid>();
        island.AddComponent<CIGVehicleManager>();
        return island;
    }

    public static GridTile BuildTile(string name)
    {
        GameObject tileObject = new GameObject(name);
        GridTile tile = tileObject.AddComponent<GridTile>();
        // GridTile.UpdateTransform writes this renderer's sortingOrder, so every tile placed on a
        // grid needs one.
        tile.spriteRenderer = tileObject.AddComponent<SpriteRenderer>();
        return tile;
    }

    public static Road BuildRoad(GameObject island, int u, int v)
    {
        GridTile tile = BuildTile("Road");
        // Placing the tile parents it under the island and positions it at (u, v) before the Road
        // component is added.
        island.GetComponent<Grid>().PlaceTile(tile, u, v);
        return tile.gameObject.AddComponent<Road>();
    }

    public static CIGCinema BuildCinemaPrefab(bool activatable)
    {
        GridTile tile = BuildTile("Cinema");
        // A 2 x 2 footprint that asks for grass, which is 1 in ElementType's numbering.
        tile.gridSizeU = 2;
        tile.gridSizeV = 2;
        tile.requiredGridType = (int)CIGEnums.ElementType.Grass;
        CIGCinema cinema = tile.gameObject.AddComponent<CIGCinema>();
        cinema.tile = tile;
        cinema.animator = tile.gameObject.AddComponent<Animator>();
        cinema.overlayController = tile.gameObject.AddComponent<BuildingOverlayController>();
        cinema.activatable = activatable;
        cinema.price = new Currencies("Cash", 400m);
        cinema.goldCostAtMax = 20m;
        cinema.unlockLevels = new[] { 3, 8, 15 };
        cinema.maxFacilities = 3;
        // These timers count seconds of scaled frame time: 60 to build, 30 to activate and 20 to
        // demolish.
        cinema.constructionTime = 60;
        cinema.constructionXP = new Currencies("XP", 12m);
        cinema.activationTime = 30;
        cinema.activationCost = new Currencies("Cash", 100m);
        cinema.baseUpgradeCost = new Currencies("Cash", 1000m);
        cinema.demolishTime = 20;
        // A positive happiness also puts Happiness into ShownProperties.
        cinema.happiness = 15;
        cinema.spawnsVehicleType = PCIS.VehicleType.Car;
        cinema.movingArrowPrefab = new GameObject("MovingArrow");
        cinema.upgradeSignPrefab = new GameObject("UpgradeSign");
        cinema.upgradeSignPrefab.AddComponent<SpriteRenderer>();
        return cinema;
    }

    public static CIGBuySign BuildBuySign(GameObject island)
    {
        GameObject signObject = new GameObject("BuySign");
        signObject.transform.parent = island.transform;
        SpriteRenderer signRenderer = signObject.AddComponent<SpriteRenderer>();
        GridTile tile = signObject.AddComponent<GridTile>();
        CIGBuySign buySign = signObject.AddComponent<CIGBuySign>();

        GameObject chest = new GameObject("Chest");
        chest.transform.parent = signObject.transform;
        // The chest sits one unit above the sign, in the sign's local space.
        chest.transform.localPosition = new Vector3(0f, 1f, 0f);
        // The chest starts hidden, and its collider below starts disabled.
        chest.SetActive(false);
        buySign.chest = chest.AddComponent<SpriteRenderer>();
        chest.AddComponent<BoxCollider2D>().enabled = false;
        buySign.tween = chest.AddComponent<SpriteTweenAlpha>();

        buySign.chestGO = chest;
        buySign.sign = signRenderer;
        buySign.tile = tile;
        return buySign;
    }
}
