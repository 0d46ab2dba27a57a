/*
 * Makes a barrel bob and sway around its starting position, and explode the player on contact.
 * StartBarrelMovement must run first, because it records the centre that both endless tween loops
 * use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Barrel : MonoBehaviour
{
    private Vector3 positionBarrel;
    public void StartBarrelMovement() {
        positionBarrel = transform.position;
        StartCoroutine("BarrelRoutineY");
        StartCoroutine("BarrelRoutineX");
    }

    IEnumerator BarrelRoutineY() {

        while (true) {
            // Each 2 s cycle rises 0.1 over 1 s, then falls 0.1 over 1 s after a 1 s delay.
            this.transform.DOLocalMoveY(positionBarrel.y+0.1f, 1);
            this.transform.DOLocalMoveY(positionBarrel.y-0.1f, 1f).SetDelay(1);
            yield return new WaitForSeconds(2f);
        }
        
    }

    IEnumerator BarrelRoutineX()
    {

        while (true)
        {
            // Sways 2 units each way, taking 5 s per leg, over a 10 s cycle.
            this.transform.DOLocalMoveX(positionBarrel.x + 2f, 5);
            this.transform.DOLocalMoveX(positionBarrel.x - 2f, 5).SetDelay(5);
            yield return new WaitForSeconds(10f);
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player") {
            GameController.ins.playerController.ExplositionAnimation();
            // The barrel is destroyed 1 s after the player's explosion starts.
            StartCoroutine("DestroyItself");
        }
    }

    IEnumerator DestroyItself()
    {
        yield return new WaitForSeconds(1f);
        Destroy(transform.gameObject);
    }
}
