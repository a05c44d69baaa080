/*
 * Holds one island's happiness total, changed only by signed AddHappiness deltas.
 */
using UnityEngine;

public class CIGIslandState : MonoBehaviour
{
    public int Happiness { get; private set; }

    public void AddHappiness(int diff)
    {
        Happiness += diff;
    }
}
