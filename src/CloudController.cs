/*
 * Scrolls a cloud sideways in 0.01 steps, one step every scrollSpeed seconds. Once it passes the
 * screen edge plus 2 units, it wraps to the opposite side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    public float scrollSpeed;
    private bool FromLeft;

    void Start()
    {
        // The cast truncates toward zero, so any x above -3 and up to -2 (for example -2.7) makes
        // the cloud move right.
        if ((int)transform.position.x == -2)
        {
            FromLeft = true;
        }
    }

    IEnumerator ParalaxRoutine(float speed) {
        // The speed becomes the wait between steps, so larger values scroll more slowly.
        scrollSpeed = speed;
        while (true)
        {
            yield return new WaitForSeconds(scrollSpeed);

            if (FromLeft)
            {
                transform.position += new Vector3(0.01f, 0, 0);

                if (this.transform.localPosition.x > GameController.ins.screenWidthX + 2)
                {
                    RepositionBackground(-GameController.ins.screenWidthX - 2);
                }

            }
            else
            {
                transform.position += new Vector3(-0.01f, 0, 0);

                if (this.transform.localPosition.x < -GameController.ins.screenWidthX - 2)
                {
                    RepositionBackground(GameController.ins.screenWidthX + 2);
                }
            }
        }
    }

    void RepositionBackground(int xValue)
    {
        // The wrap position arrives as an int, so the cloud lands on a whole-unit x.
        Vector2 newPosition = new Vector2(xValue, transform.localPosition.y);
        transform.localPosition = newPosition;
    }
}
