/*
 * A single rotating wall arc on a ring, built from a WallVariation. Init sizes the image and one
 * chord collider from the wall's length, then turns the item to its spawn angle. StartRotate then
 * starts the same speed-and-acceleration scheme Circle uses, driven by the wall's own rotation
 * profile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallItem : MonoBehaviour
{
    private int currentRoationIndex;
    float distance;
    float angel;
    float rotateAngel;
    Rigidbody2D rb;
    Image mask;
    Image img;
    Transform rotate;

    BoxCollider2D collider;

    public LTDescr ltRotate;

    #region Rotate by Script

    public List<RotationVariation> RandomRotation = new List<RotationVariation>();
    bool isRotate;
    float rotateTimer;

    float a, v, g;
    #endregion

    float defaultV = 50;

    public void Init(WallVariation wall)
    {
        isRotate = false;

        rb = GetComponent<Rigidbody2D>();
        mask = this.transform.Find("Mask").gameObject.GetComponent<Image>();
        img = this.transform.Find("Mask").Find("Circle").GetComponent<Image>();
        rotate = this.transform.Find("Rotate");
        collider = rotate.Find("Collider").gameObject.GetComponent<BoxCollider2D>();

        // The list is shared by reference with the RotationData, not copied.
        RandomRotation = wall.rotationData.RandomRotation;
        angel = wall.wallLength;
        rotateAngel = wall.spawnAngle;
        defaultV = wall.rotationData.defaultRotateSpeed;
        v = defaultV;

        mask.fillAmount = angel / 360;
        // circleOrder 0 picks the first wall sprite and a 0.93 radius factor. Any other value
        // picks the second sprite and 0.95.
        if (wall.circleOrder == 0)
        {
            img.sprite = GameSupport.Instance.wall_1;
            img.SetNativeSize();
            distance = (img.rectTransform.sizeDelta.y / 2) * 0.93f;
        }
        else
        {
            img.sprite = GameSupport.Instance.wall_2;
            img.SetNativeSize();
            distance = (img.rectTransform.sizeDelta.y / 2) * 0.95f;
        }
        img.color = Color.white;
        img.fillAmount = 1f;


        // This is the chord of the full wall arc at that radius, with no widening. A 45-degree
        // wall gives 2 * sin(22.5) ≈ 0.77 times distance before scaling.
        float bassAngle = Mathf.Sin(angel / 2f * Mathf.Deg2Rad);
        float wallLength = bassAngle * distance * 2f;
        collider.transform.SetLocalPosition(new Vector3(0, -distance, 0));
        collider.size = new Vector2(wallLength * 1.0277778f, GSetting.wallColliderHeight);
        // In god mode the wall is drawn but cannot be hit.
        if (GSetting.IsGodMode)
        {
            collider.enabled = false;
        }
                
        // Centres the collider on the arc; the whole item is then turned to spawnAngle.
        rotate.transform.SetRotation(new Vector3(0, 0, -angel / 2), Space.World);

        mask.transform.SetRotation(new Vector3(0, 0, 0), Space.World);
        this.transform.SetRotation(new Vector3(0, 0, rotateAngel), Space.World);
        img.transform.SetRotation(Vector3.zero);
    }

    protected void Update()
    {
        if (isRotate)
        {
            float temp = v;
            v += a * Time.deltaTime;
            // Crossing zero stops the wall for one frame before it may turn the other way.
            if ((Mathf.Sign(temp) != Mathf.Sign(v)) && temp != 0) v = 0;
            if (Mathf.Abs(v) >= GSetting.maxV)
                v = Mathf.Sign(v) * GSetting.maxV;
            g += v * Time.deltaTime;
            this.transform.SetRotation(new Vector3(0, 0, g));

            // Unlike Circle, the timer always counts down. With an empty profile, ChangeRotate
            // does nothing and the timer just restarts at one second.
            rotateTimer -= Time.deltaTime;
            if(rotateTimer <= 0)
            {
                rotateTimer = 1f;
                ChangeRotate();
            }
            
        }
    }

    public void StartRotate()
    {
        isRotate = true;
        v = defaultV;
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
        Debug.Log(v);
        currentRoationIndex++;
        if (currentRoationIndex >= RandomRotation.Count)
        {
            currentRoationIndex = 0;
        }
        rotateTimer = RandomRotation[currentRoationIndex].time;
        a = RandomRotation[currentRoationIndex].a;
    }
}

/// <summary>
/// The Range attributes limit only inspector editing; values loaded from JSON are assigned without
/// clamping.
/// </summary>
[System.Serializable]
public class WallVariation
{
    [Range(0, 360)]
    public float spawnAngle;
    public RotationData rotationData;
    [Range(2, 4)]
    public int circleOrder = 3;
    [Range(0, 90)]
    public float wallLength = 45;
    public Color wallColor = Color.gray;
}
