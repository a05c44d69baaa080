using IXBERO.Core;

public class CIGGameState : Singleton<CIGGameState>
{
    private Currencies _balance = new Currencies();

    public decimal UnprocessedChestGold { get; set; }

    public Currencies Balance
    {
        get
        {
            return _balance;
        }
        set
        {
            _balance = value;
        }
    }

    public void EarnCurrencies(Currencies currencies)
    {
        Balance += currencies;
    }
}
