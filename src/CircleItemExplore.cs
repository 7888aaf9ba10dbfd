/*
 * Plays a one-shot particle burst at a point, then recycles itself once the particle system's
 * duration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleItemExplore : MonoBehaviour
{
    public void Init(Vector3 position, Color color)
    {
        // The effect is shifted one unit along negative z before it is placed.
        position.z = position.z - 1;
        this.transform.position = position;
        ParticleSystem ps = this.gameObject.GetComponent<ParticleSystem>();
        ps.startColor = color;
        for (int i = 0; i < GameSupport.Instance.fragments.Length; i++)
        {
            ps.textureSheetAnimation.SetSprite(i, GameSupport.Instance.fragments[i]);
        }
        ps.Play();

        StartCoroutine(AutoDestroy(ps.duration));
    }
    IEnumerator AutoDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.Recycle();
    }
}
