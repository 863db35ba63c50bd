/*
 * Grows or shrinks the object from scaleFrom towards scaleTo at a constant Speed per second,
 * stopping exactly at scaleTo.
 */
using UnityEngine;

public class ScaleAnimator : MonoBehaviour
{
    public float Speed = 2f;
    public Vector3 scaleFrom = new Vector3(0f, 0f, 0f);
    public Vector3 scaleTo = new Vector3(1f, 1f, 1f);

    public void Start()
    {
        gameObject.transform.localScale = scaleFrom;
    }

    public void Update()
    {
        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, scaleTo, Time.deltaTime * Speed);
    }
}
