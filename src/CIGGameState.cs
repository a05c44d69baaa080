/*
 * Holds the player's level, balance and unprocessed chest gold as a singleton. Each balance change
 * goes through the Balance setter, which raises ValueChangedEvent with "EarnedBalance", the old
 * value and the new value. EarnCurrencies and SpendCurrencies both compute a new Currencies and
 * assign it.
 */
using System;
using System.Linq;
using IXBERO.Core;

public class CIGGameState : Singleton<CIGGameState>
{
    public event Action<string, object, object> ValueChangedEvent;

    private Currencies _balance = new Currencies();

    public int Level { get; set; } = 1;

    public decimal UnprocessedChestGold { get; set; }

    public Currencies Balance
    {
        get
        {
            return _balance;
        }
        set
        {
            Currencies oldBalance = _balance;
            _balance = value;
            if (ValueChangedEvent != null)
            {
                ValueChangedEvent("EarnedBalance", oldBalance, value);
            }
        }
    }

    public void EarnCurrencies(Currencies currencies)
    {
        Balance += currencies;
    }

    // Spends only when the balance covers every amount of the cost.
    public void SpendCurrencies(Currencies cost, bool showPopup, Action<bool, Currencies> callback)
    {
        // A name missing from the balance reads as 0, so a cost of Gold 20 against a balance with
        // no gold fails.
        if (cost.Names.All(name => Balance.GetValue(name) >= cost.GetValue(name)))
        {
            Balance -= cost;
            callback(true, cost);
            return;
        }

        if (showPopup)
        {
            PopupManager.Instance.RequestFirstPopup<PopupState>((popup) => {
                popup.text = string.Format(Localization.Get("not_enough_currency", true), CIGUtilities.LocalizedString(cost));
            });
        }
        // On failure the popup, if asked for, is requested before the callback, and the callback
        // receives Currencies.Zero.
        callback(false, Currencies.Zero);
    }
}
