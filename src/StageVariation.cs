/*
 * One stage: parallel per-circle arrays plus any rotating walls.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageVariation
{
    public int[] circleChild;
    public RotationData[] rotation;
    public List<WallVariation> wall = new List<WallVariation>();
}
