/*
 * Builds a ring out of equal CircleItem segments and spins it with a scripted angular speed. Init
 * spawns n items, each covering 360/n degrees minus one, and StartRotate must follow before Update
 * moves anything. Each frame, Update adds acceleration a to speed v and speed to angle g. It steps
 * through the RandomRotation entries in a loop, and each entry supplies an acceleration for its
 * duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class Circle : MonoBehaviour
{


    private int currentRoationIndex;
    public List<CircleItem> allCircleItems;
    float angel;
    public Color circleColor;
    public LTDescr ltRotate;

    #region Rotate by Script

    public List<RotationVariation> RandomRotation = new List<RotationVariation>();
    bool isRotate;
    float rotateTimer;

    float a, v, g;
    #endregion
    int numberOfPart = 1;
    float defaultV = 50;

    /// <summary>
    /// Example: n = 4 gives angel = 90, so the items are centred at 45, 135, 225 and 315 degrees,
    /// each with an 89-degree arc.
    /// </summary>
    public void Init(float speed, int n, Sprite spr)
    {
        isRotate = false;
        numberOfPart = n;
        defaultV = speed;
        v = defaultV;
        angel = 360f / numberOfPart;
        float courAngle = angel / 2f;
        allCircleItems = new List<CircleItem>();
        for (int i = 0; i < numberOfPart; i++)
        {
            CircleItem circleItem = GameController.Instance.circleItemPrefab.Spawn();
            circleItem.gameObject.SetActive(true);
            circleItem.transform.SetParent(this.transform);

            circleItem.transform.SetScale(1);
            circleItem.transform.SetLocalPosition(Vector3.zero);
            circleItem.Init(angel - 1, courAngle, spr);

            allCircleItems.Add(circleItem);
            courAngle += angel;
        }
    }


    protected void Update()
    {
        if (isRotate)
        {
            float temp = v;
            v += a * Time.deltaTime;
            // When acceleration pushes the speed across zero, the speed stops at exactly zero for
            // that frame instead of reversing; from zero, the next frame may build speed the other
            // way.
            if ((Mathf.Sign(temp) != Mathf.Sign(v)) && temp != 0) v = 0;
            // Speed is capped at GSetting.maxV in either direction.
            if (Mathf.Abs(v) >= GSetting.maxV)
                v = Mathf.Sign(v) * GSetting.maxV;
            g += v * Time.deltaTime;
            this.transform.SetRotation(new Vector3(0, 0, g));

            if (RandomRotation.Count != 0)
            {
                rotateTimer -= Time.deltaTime;
                if (rotateTimer <= 0)
                {
                    // ChangeRotate replaces this value at once with the next entry's time.
                    rotateTimer = 1f;
                    ChangeRotate();
                }
            }
        }
    }

    public void StartRotate()
    {
        isRotate = true;
        v = defaultV;
        // Rotation resumes from the current angle, not from zero.
        g = (float)this.transform.eulerAngles.z;
        if (RandomRotation.Count != 0)
        {
            currentRoationIndex = 0;
            rotateTimer = RandomRotation[0].time;
            a = RandomRotation[0].a;
        }
        else
        {
            a = 0;
        }
    }

    public void StopRotate()
    {
        isRotate = false;
    }


    void ChangeRotate()
    {
        if (RandomRotation.Count == 0) return;
        currentRoationIndex++;
        // Wraps back to the first entry, so the sequence repeats.
        if (currentRoationIndex >= RandomRotation.Count)
        {
            currentRoationIndex = 0;
        }
        rotateTimer = RandomRotation[currentRoationIndex].time;
        a = RandomRotation[currentRoationIndex].a;
    }

    public void Dispose()
    {
        for (int i = 0; i < allCircleItems.Count; i++)
        {
            allCircleItems[i].Recycle();
        }
        allCircleItems.Clear();
    }

    /// <summary>
    /// Items are hidden, not removed, so ReviveAllItem can show them again.
    /// </summary>
    public void ExploreAllItem()
    {
        for (int i = 0; i < allCircleItems.Count; i++)
        {
            allCircleItems[i].Explore();
            allCircleItems[i].gameObject.SetActive(false);
        }
    }

    public void ReviveAllItem()
    {
        for (int i = 0; i < allCircleItems.Count; i++)
        {
            allCircleItems[i].gameObject.SetActive(true);
        }
    }
}
