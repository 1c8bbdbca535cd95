/*
 * On enable, plays the first ParticleSystem found on this object or its children and starts a
 * coroutine that waits five seconds and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    void OnEnable()
    {
        GetComponentInChildren<ParticleSystem>().Play();
        StartCoroutine(ReturnInPull());
    }

    IEnumerator ReturnInPull()
    {
      
        yield return new WaitForSeconds(5f);
       
    }
}
