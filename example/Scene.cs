using IXBEROEngine;
using UnityEngine;

// The scene objects as the editor scene holds them, with their prefab settings.
public static class Scene
{
    public static GameObject BuildIsland()
    {
        return new GameObject("Island");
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
        chest.transform.localPosition = new Vector3(0f, 1f, 0f);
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
