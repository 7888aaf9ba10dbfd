/*
 * Drives one projectile from launch to removal. Init resets its physics and flags and reads the
 * launch speed from remote config, Fire gives it a single impulse, and OnCollisionEnter2D decides
 * its fate by the tag of what it hits. Each branch that ends the bullet first takes it out of
 * GameController's bullet list and then calls Recycle. Hitting an Earn segment destroys that
 * segment inside its Circle and scores a point, hitting a Pet can end the run, and hitting a Wall
 * ends it after clearing every bullet in flight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bullet : MonoBehaviour
{
    public Rigidbody2D rb;
    public BoxCollider2D col;
    public bool isFire;
    public bool isEarn;
    private float speed;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Must run before Fire. It caches the components that Fire uses and keeps the body kinematic,
    /// so the bullet stays put until it is launched.
    /// </summary>
    public void Init()
    {
        isFire = false;
        isEarn = false;
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<BoxCollider2D>();
        col.enabled = true;
        rb.isKinematic = true;
        speed = RemoteCfg.GetFloat(RemoteKey.BulletSpeed);
    }

    /// <summary>
    /// Acts once per Init, since isFire stays true afterwards. The default shoots upward; passing
    /// true sends the same impulse downward.
    /// </summary>
    public void Fire(bool isFireCannon = false)
    {
        if (isFire == false)
        {
            isFire = true;
            col.enabled = true;
            rb.isKinematic = false;
            rb.mass = 1;
            if (isFireCannon == false)
            {
                rb.AddForce(Vector2.up * (speed), ForceMode2D.Impulse);

            }
            else
            {
                rb.AddForce(Vector2.down * (speed), ForceMode2D.Impulse);
            }

        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Collector")
        {
            GameController.Instance.RemoveBullet(this);
            this.Recycle();
        }
        // isEarn keeps one bullet from scoring twice if it touches several Earn colliders.
        if (collision.gameObject.tag == "Earn" && !isEarn)
        {
            SoundManager.instance.Play(SoundKey.WOOD_BREAK);
            if(RemoteCfg.GetBool(RemoteKey.ActiveVibrate) && PlayerData.IsActiveVibrate())
                Vibration.Vibrate( 30);
            isEarn = true;
            GameController.Instance.RemoveBullet(this);
            this.Recycle();
            // The hit collider sits three levels below its CircleItem (Collider, then R1/R2/R3,
            // then Rotate), and the CircleItem sits directly under its Circle. This matches how
            // CircleItem.Init and Circle.Init build the hierarchy.
            CircleItem parent = collision.transform.parent.parent.parent.gameObject.GetComponent<CircleItem>();
            Circle circleParent = parent.transform.parent.gameObject.GetComponent<Circle>();
            var explore = GameController.Instance.circleExplorePrefab.Spawn();
            explore.transform.SetParent(GameController.Instance.circleParent);
            explore.transform.SetScale(1);
            explore.transform.SetRotation(Vector3.right * -90, Space.Self);
            explore.Init(collision.transform.position + (Vector3.down * 0.25f), Color.yellow);
            circleParent.allCircleItems.Remove(parent);
            // Emptying a circle's item list is what triggers the stage-end check.
            if (circleParent.allCircleItems.Count == 0)
            {
                GameController.Instance.CheckEndStage();
            }
            parent.Recycle();
            GameController.Instance.AddScore(1);
        }

        if (collision.gameObject.tag == "Pet")
        {
            GameController.Instance.RemoveBullet(this);
            this.Recycle();
            // A Pet hit ends the run only while playing and outside god mode; the bullet is
            // removed either way.
            if (GameController.Instance.isPlaying && GSetting.IsGodMode == false)
            {
                GameController.Instance.GameOver(false);
            }
        }
        // Skipped while a delayed game over is already pending.
        if (collision.gameObject.tag == "Wall" && !GameController.Instance.isGameOverDelay)
        {
            SoundManager.instance.Play(SoundKey.BOUNCING);
            if (RemoteCfg.GetBool(RemoteKey.ActiveVibrate) && PlayerData.IsActiveVibrate())
                Vibration.Vibrate(100);
            GameController.Instance.isPlaying = false;
            GameController.Instance.RemoveBullet(this);
            this.Recycle();
            // All the other bullets in flight are cleared as well, since the run is over. The list is
            // walked backwards, because removing a bullet shifts the ones after it.
            for (int i = GameController.Instance.allBullets.Count - 1; i >= 0; i--)
            {
                Bullet courBullet = null;
                // This bullet was already removed above, so it is skipped here.
                if (GameController.Instance.allBullets[i] != this)
                {
                    courBullet = GameController.Instance.allBullets[i];
                }
                if (courBullet != null)
                {
                    GameController.Instance.RemoveBullet(GameController.Instance.allBullets[i]);
                    courBullet.Recycle();
                }
            }


            GameController.Instance.GameOverDelay(0.5f, true);
        }
        if (collision.gameObject.tag == "Cannon")
        {
            GameController.Instance.RemoveBullet(this);
            this.Recycle();
        }
    }
}
