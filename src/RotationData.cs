/*
 * A rotation profile: a starting speed plus a looping list of timed accelerations.
 */
using System.Collections.Generic;
using UnityEngine;
public class RotationData
{
    public int id;
    public float defaultRotateSpeed;
    public List<RotationVariation> RandomRotation;

    public RotationData()
    {
        id = 0;
        defaultRotateSpeed = 100f;
        RandomRotation = new List<RotationVariation>();
    }
}

[System.Serializable]
public class RotationVariation
{
    /// <summary>
    /// time is how many seconds an entry lasts; a is added to the rotation speed per second.
    /// </summary>
    [Range(0, 6)]
    public float time;
    [Range(-150, 150)]
    public float a;
}
