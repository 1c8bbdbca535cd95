/*
 * Base component for bots that holds hit points and flags, and offers virtual hooks for
 * subclasses. DestroyUnit starts a coroutine that raises the Destroy event for the given bot once
 * a delay has passed.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bot : MonoBehaviour
{
    public bool dontDestroy;
    public bool dead;
    public bool stayStill;

    public event Action<Bot> Destroy;

    public bool initOnEnable;
    public bool throwBlock;
    public Vector3 throwOffsetPosition;
    public Vector3 throwOffsetRotation;

    private float hp;

    public float HP
    {
        get { return hp; }
        set { hp = value; }
    }

    public virtual void Init() {}

    public virtual void TakeDamage(float damage) {}

    protected virtual void DestroyUnit(Bot bot)
    {
        StartCoroutine(InvokeDestroyEvent(bot));
    }

    IEnumerator InvokeDestroyEvent(Bot bot)
    {
        yield return new WaitForSeconds(5f);
        // throwBlock is checked once every five seconds. After it is cleared, the event can still
        // wait up to five more seconds, and while it stays set, Destroy is never raised.
        while (throwBlock)
        {
            yield return new WaitForSeconds(5f);
        }
        if (null != Destroy)
        {
            Destroy(bot);
        }
    }

    void OnEnable()
    {
        if (initOnEnable)
        {
            
        }
    }

    public virtual void CharacterThrowsMe(bool throws)
    {
        
    }
}
