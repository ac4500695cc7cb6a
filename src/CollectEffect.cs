/*
 * Shows its game object when collectEffect is called, and RemoveText hides it again one second
 * later through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectEffect : MonoBehaviour
{
    public void collectEffect()
    {
        this.gameObject.SetActive(true);
    }

    public void RemoveText()
    {
        StartCoroutine(Remove());
    }

    IEnumerator Remove()
    {
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }
}
