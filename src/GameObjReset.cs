/*
 * Every delayTime seconds, deactivates all listed objects, waits one frame, then reactivates them,
 * so their OnEnable logic runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjReset : MonoBehaviour
{
    public GameObject[] gameObj;
    public float delayTime = 10f;

    private void Start()
    {
        StartCoroutine(LoopStart());
    }
    private IEnumerator LoopStart()
    {
        yield return new WaitForSeconds(delayTime);
        for (int i = 0; i < gameObj.Length; i++)
        {
            gameObj[i].SetActive(false);
        }
        yield return null;
        for (int i = 0; i < gameObj.Length; i++)
        {
            gameObj[i].SetActive(true);
        }
        // Each pass starts a fresh coroutine, so the cycle repeats while this component runs.
        StartCoroutine(LoopStart());


    }
}
