/*
 * Moves a train sideways in 0.1 steps every 0.1 s through DOTween tweens. Update destroys the
 * train once its truncated x reaches a bound built from GameController's screenWidthX and the
 * train's starting x. When the player touches it, the player's explosion animation plays and the
 * train is removed after 1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Train : MonoBehaviour
{
    public float trainSpeed;
    public bool leftToRight;
    private int firstPositionX;
    private void Start()
    {
        // Start runs after Telpher has already set the position, so this records the placed start,
        // truncated to an int.
        firstPositionX = (int)transform.position.x;
    }

    private void Update()
    {
        if (leftToRight)
        {
            // For example, with a start x of 2 and screenWidthX 10, the train is destroyed when
            // its truncated x equals 8. Steps of 0.1 cross every integer, so the exact equality is
            // eventually met.
            if (GameController.ins.screenWidthX - firstPositionX == (int)transform.position.x)
            {
                Destroy(transform.gameObject);
            }
        }
        else
        {
            if (-(firstPositionX + GameController.ins.screenWidthX) == (int)transform.position.x)
            {
                Destroy(transform.gameObject);
            }
        }

    }
    IEnumerator TrainMove(int direction)
    {
        while (true)
        {
            // Each tween moves 0.1 units over 0.1 s, so the speed is about one unit per second, in
            // the sign of direction.
            transform.DOMoveX(transform.position.x + 0.1f * direction, 0.1f);
            yield return new WaitForSeconds(0.1f);
        }

        }

        private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GameController.ins.playerController.ExplositionAnimation();
            // The delay lets the explosion play before the train disappears.
            StartCoroutine("DestroyItself");
        }
    }

    IEnumerator DestroyItself()
    {
        yield return new WaitForSeconds(1);
        Destroy(transform.gameObject);

    }
}
