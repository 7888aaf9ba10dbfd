/*
 * Sets up one arc segment of a ring: a masked image showing the arc, and one or three box
 * colliders laid as chords along it. Init must run before Explore, since it caches the child
 * transforms and colliders that Explore reads. Segments of 45 degrees or less use one collider.
 * Wider ones are split into three equal sub-arcs, each with its own chord collider.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleItem : MonoBehaviour
{
    float distance;
    float angel;
    float rotateAngel;
    Rigidbody2D rb;
    Image mask;
    Image img;
    Transform rotate;
    Transform r1;
    Transform r2;
    Transform r3;
    BoxCollider2D collider1;
    BoxCollider2D collider2;
    BoxCollider2D collider3;


    /// <summary>
    /// a is the arc width and r the angle of the arc's centre, both in degrees. The child names
    /// looked up below must exist in the prefab.
    /// </summary>
    public void Init(float a, float r, Sprite spr)
    {
        rb = GetComponent<Rigidbody2D>();
        mask = this.transform.Find("Mask").gameObject.GetComponent<Image>();
        img = this.transform.Find("Mask").Find("Circle").GetComponent<Image>();
        rotate = this.transform.Find("Rotate");
        r1 = rotate.Find("R1");
        r2 = rotate.Find("R2");
        r3 = rotate.Find("R3");
        collider1 = r1.Find("Collider").gameObject.GetComponent<BoxCollider2D>();
        collider2 = r2.Find("Collider").gameObject.GetComponent<BoxCollider2D>();
        collider3 = r3.Find("Collider").gameObject.GetComponent<BoxCollider2D>();

        if (a <= 45)
        {
            r1.gameObject.SetActive(true);
            r2.gameObject.SetActive(false);
            r3.gameObject.SetActive(false);
        }
        else
        {
            r1.gameObject.SetActive(true);
            r2.gameObject.SetActive(true);
            r3.gameObject.SetActive(true);
        }

        angel = a;
        rotateAngel = r;

        // The mask fill is the arc's share of a full turn; for example, 89 degrees fills about
        // 0.247.
        mask.fillAmount = angel / 360;
        img.enabled = true;
        img.sprite = spr;
        img.color = Color.white;
        img.SetNativeSize();
        img.fillAmount = 1f;
        // The collider radius is a fraction of the image's half-height, chosen by the first of the
        // digits 1 to 4 found in the sprite name. If the name has none of them, distance keeps its
        // previous value.
        if (spr.name.Contains("1"))
        {
            distance = (img.rectTransform.sizeDelta.y / 2f) * 0.85f;
        }
        else if (spr.name.Contains("2"))
        {
            distance = (img.rectTransform.sizeDelta.y / 2f) * 0.875f;
        }
        else if (spr.name.Contains("3"))
        {
            distance = (img.rectTransform.sizeDelta.y / 2f) * 0.9f;
        }
        else if (spr.name.Contains("4"))
        {
            distance = (img.rectTransform.sizeDelta.y / 2f) * 0.95f;
        }

        if (a <= 45)
        {
            // The chord uses a half-angle widened by a few degrees. For a = 40 the half-angle is
            // (40 + 5) / 2 = 22.5, which gives a chord of about 0.77 times distance before
            // scaling.
            float courAngel = (angel + 5) / 2f;
            float bassAngle = Mathf.Sin(courAngel * Mathf.Deg2Rad);
            float wallLength = bassAngle * distance * 2f;
            collider1.transform.SetLocalPosition(new Vector3(0, -distance, 0));
            collider1.size = new Vector2(wallLength * 1.0277778f, GSetting.circleColliderHeight);
            rotate.transform.SetRotation(new Vector3(0, 0, rotateAngel - (angel / 2f)), Space.Self);
        }
        else
        {
            angel = a / 3f;
            // Example with a = 89: the sub-arc is about 29.67 and the half-angle (29.67 + 3) / 2
            // is about 16.33. Its sine is about 0.281, so each chord is about 0.56 times distance
            // before scaling.
            float courAngel = (angel + 3) / 2f;
            float bassAngle = Mathf.Sin(courAngel * Mathf.Deg2Rad);
            float wallLength = bassAngle * distance * 2f;
            collider1.transform.SetLocalPosition(new Vector3(0, -distance, 0));
            collider1.size = new Vector2(wallLength * 1.0277778f, GSetting.circleColliderHeight);


            collider2.transform.SetLocalPosition(new Vector3(0, -distance, 0));
            collider2.size = new Vector2(wallLength * 1.0277778f, GSetting.circleColliderHeight);
            // The outer sub-arcs sit one sub-arc on either side of R1. The group is then turned
            // back by a / 2 in total, as in the single-collider case.
            r2.transform.SetRotation(new Vector3(0, 0, -angel), Space.Self);

            collider3.transform.SetLocalPosition(new Vector3(0, -distance, 0));
            collider3.size = new Vector2(wallLength * 1.0277778f, GSetting.circleColliderHeight);
            r3.transform.SetRotation(new Vector3(0, 0, angel), Space.Self);

            rotate.transform.SetRotation(new Vector3(0, 0, rotateAngel - ((angel * 3f) / 2f)), Space.Self);
        }

        mask.transform.SetRotation(new Vector3(0, 0, rotateAngel), Space.Self);
        img.transform.SetRotation(Vector3.zero);
    }

    /// <summary>
    /// Spawns the particle burst at the first collider's world position.
    /// </summary>
    public void Explore()
    {
        var explore = GameController.Instance.circleExplorePrefab.Spawn();
        explore.transform.SetParent(GameController.Instance.circleParent);
        explore.transform.SetScale(1);
        explore.transform.SetRotation(Vector3.right * -90, Space.Self);
        explore.Init(collider1.transform.position, Color.yellow);
    }
}
