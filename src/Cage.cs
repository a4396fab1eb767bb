/*
 * A pooled cage visual that is placed at a position with a sort point, and whose animator clips
 * follow the cage's build level and its destruction.
 */
using UnityEngine;

public class Cage : MonoBehaviour, IPoolObject
{
    public SortElement sorting;
    public Animator anim;
    public void InitCage(Vector3 pos, Vector3 sortPos)
    {
        transform.position = pos;
        sorting.Sort(sortPos);
        anim.speed = 1;
        anim.Play("build1");
        anim.Play("shake");
    }
    public void SetLevel(int lvl)
    {
        anim.Play("build" + lvl);
        // The playback speed equals the level, so a level 3 cage plays its clip three times as
        // fast.
        anim.speed = lvl;
    }

    public void Distroy()
    {
        anim.speed = 1f;
        anim.Play("distruction");
    }

    public void PushToPool()
    {
        if (transform.parent.GetComponent<BirdsManager>())
        {
            transform.parent.GetComponent<BirdsManager>().DistroyCage(gameObject);
        }
    }
    public virtual void Init()
    {

    }

}
