using System;
using IXBEROEngine;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameObject island = Scene.BuildIsland();
        CIGBuySign buySign = Scene.BuildBuySign(island);

        Console.WriteLine("The player buys the plot; its sign hides a chest of 25 gold.");
        buySign.EnableChest();
        buySign.Buy(CIGEnums.PlingType.Gold, "Gold", 25m);
        Host.Frame(0.1f);
        PrintChest(buySign);

        Console.WriteLine("The player taps the chest, then taps it again.");
        Host.Click(buySign.chestGO);
        Host.Click(buySign.chestGO);
        PrintChest(buySign);

        for (int frame = 0; frame < 12; frame++)
        {
            Host.Frame(0.1f);
        }
        Console.WriteLine("After the fade the chest is shown: " + buySign.chestGO.activeSelf);
    }

    private static void PrintChest(CIGBuySign buySign)
    {
        Console.WriteLine("  gold balance: " + CIGGameState.Instance.Balance.GetValue("Gold"));
        Console.WriteLine("  unprocessed chest gold: " + CIGGameState.Instance.UnprocessedChestGold);
        Console.WriteLine("  plings shown: " + string.Join("; ", IconManager.Instance.shownPlings));
    }
}
