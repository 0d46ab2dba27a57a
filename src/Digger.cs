/*
 * Projectile fired by Enemy. StartRotate turns the body and applies a random upward impulse whose
 * horizontal sign depends on fromRight, so fromRight must be set before that call. Touching an
 * object tagged Player freezes the projectile, starts the player's explosion and destroys the
 * projectile one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Digger : MonoBehaviour
{
    [SerializeField] Rigidbody2D rb2d;
    Vector3 AimVector;
    public bool fromRight;

    public void StartRotate()
    {
        // RandomVector is called once for the turn and again for the impulse. Each call draws new
        // components and adds its own torque impulse.
        transform.Rotate(new Vector3(0, 0, 720 - Vector3.Angle(transform.right, RandomVector().normalized)));
        rb2d.AddForce(RandomVector(), ForceMode2D.Impulse);
    }

    Vector3 RandomVector()
    {
        // Integer Range excludes its max, so vx is 1 to 3 and vy is 1 to 4. The aim therefore
        // always points upward, e.g. (2,3,1) from the left or (-2,3,1) from the right.
        int vx = Random.Range(1, 4);
        int vy = Random.Range(1, 5);

        if (!fromRight)
        {
            AimVector = new Vector3(vx, vy, 1);
            rb2d.AddTorque(-5, ForceMode2D.Impulse);
        }
        else
        {
            AimVector = new Vector3(-vx, vy, 1);

            rb2d.AddTorque(10, ForceMode2D.Impulse);

        }

        return AimVector;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Debug.Log("Game Over!");
            rb2d.bodyType = RigidbodyType2D.Kinematic;
            rb2d.simulated = false;

            GameController.ins.playerController.ExplositionAnimation();
            StartCoroutine("DestroyItself");
        }
    }

    IEnumerator DestroyItself()
    {
        yield return new WaitForSeconds(1f);
        Destroy(transform.gameObject);
    }
}
