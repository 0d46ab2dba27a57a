/*
 * Moves a shot along its up direction, then fades it and removes it after a short life. On a hit
 * with an Enemy, Train, Digger or Tnt tag, it plays an explosion at the target, destroys the
 * target and adds 100 to the score. Start runs two coroutines: one resets the velocity every
 * physics step, and the other ends the shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Bullet : MonoBehaviour
{
    public float speed;
    public Rigidbody2D rb;
    void Start()
    {
        StartCoroutine("ShotMoveRoutine");
        StartCoroutine("StopMoveRoutine");
    }

    IEnumerator ShotMoveRoutine()
    {
        while (true) {
            // Velocity is reapplied on every fixed step, so halving speed takes effect on the next
            // step.
            rb.velocity = transform.up * speed;
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator StopMoveRoutine()
    {
        // Timeline: full speed for 0.5 s, then half speed while fading for 0.2 s, then destroyed
        // at 0.7 s.
        yield return new WaitForSeconds(0.5f);
        transform.GetComponent<SpriteRenderer>().DOFade(0f,0.2f);
        speed /= 2;
        yield return new WaitForSeconds(0.2f);
        Destroy(transform.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Border")
        {
            Destroy(transform.gameObject);
        }

        if (collision.tag == "Enemy")
        {
            Debug.Log("Enemy collision");
            GameController.ins.menuController.ExplositionEffect(collision.transform.position);
            // Enemies are removed by destroying the parent object; the other tags destroy the
            // collided object itself.
            Destroy(collision.transform.parent.gameObject);
            GameController.ins.dataController.AddScore(100);
        }
        if (collision.tag == "Train")
        {
            Debug.Log("Train collision");
            GameController.ins.menuController.ExplositionEffect(collision.transform.position);
            Destroy(collision.transform.gameObject);
            GameController.ins.dataController.AddScore(100);
        }
        if (collision.tag == "Digger")
        {
            Debug.Log("Digger collision");
            GameController.ins.menuController.ExplositionEffect(collision.transform.position);
            Destroy(collision.transform.gameObject);
            GameController.ins.dataController.AddScore(100);
        }
        if (collision.tag == "Tnt")
        {
            Debug.Log("Tnt collision");
            GameController.ins.menuController.ExplositionEffect(collision.transform.position);
            Destroy(collision.transform.gameObject);
            GameController.ins.dataController.AddScore(100);
        }

    }
}
