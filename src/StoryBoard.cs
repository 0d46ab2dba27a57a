/*
 * Reveals the chapters one by one with a punch-scale pop, then shows the continue button and saves
 * "StoryBoard" as "true" in PlayerPrefs. Each chapter waits 1 s before it appears and 0.5 s after,
 * so with four chapters the last appears at 5.5 s and the button at 7 s.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryBoard : MonoBehaviour
{
    public GameObject[] chapters;
    public GameObject continueButton;
    public void Start()
    {
        StartCoroutine("StoryBoardStart");
    }
    IEnumerator StoryBoardStart()
    {
        for (int i = 0; i < chapters.Length; i++)
        {
            yield return new WaitForSeconds(1);
            chapters[i].gameObject.SetActive(true);
            // The punch vector is the current scale plus 0.1, over 0.5 s with vibrato 5 and
            // elasticity 1.
            chapters[i].gameObject.transform.DOPunchScale(chapters[i].gameObject.transform.localScale + Vector3.one * .1f, .5f,5,1);
            yield return new WaitForSeconds(.5f);

        }
        yield return new WaitForSeconds(1);
        continueButton.SetActive(true);
        PlayerPrefs.SetString("StoryBoard", "true");
        PlayerPrefs.Save();
    }
}
