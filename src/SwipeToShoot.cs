/*
 * Loops a hint animation that slides the element to x 330 over 1.5 s and back to 65.5 after a 1.5
 * s delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwipeToShoot : MonoBehaviour
{
    private void Start()
    {
        StartSwipeToShoot();
    }
    public void StartSwipeToShoot()
    {
        StartCoroutine("SwipeMovement");
    }
    IEnumerator SwipeMovement()
    {
        while(true)
        {
            GetComponent<RectTransform>().DOAnchorPosX(330, 1.5f);
            GetComponent<RectTransform>().DOAnchorPosX(65.5f, 1.5f).SetDelay(1.5f);
            // The 3 s wait equals both tweens together, so each cycle starts as the previous one
            // ends.
            yield return new WaitForSeconds(3);
        }
       
    }
}
