using UnityEngine;

public class Road : MonoBehaviour
{
    public PCIS.RoadType RoadType = PCIS.RoadType.Street;
}
