using System.Collections;
using UnityEngine;

/// <summary>
/// Something that runs coroutines for others, as a MonoBehaviour does.
/// </summary>
public interface ICoroutineRunner
{
    Coroutine StartCoroutine(IEnumerator routine);
    void StopCoroutine(Coroutine routine);
    void StopCoroutine(IEnumerator routine);
    void StopAllCoroutines();
}
