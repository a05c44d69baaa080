/*
 * Singleton holding ConstructionCostGoldPenalty, a tunable decimal that defaults to 2.
 */
using IXBERO.Core;

public class CIGVariables : Singleton<CIGVariables>
{
    public decimal ConstructionCostGoldPenalty = 2m;
}
