/*
 * Drives the player each frame while gameActive. Holding the mouse button moves the body toward
 * the pointer's X, clamped to ±2, and raises it; it also tilts the player, restores jetpack
 * particles and arms a shot. Releasing lets the player sink and shrinks the particles. Reaching
 * levelCompletePositionY adds 100 score and calls GameController.LevelUp. A Spike collision or a
 * Digger hit runs ExplositionAnimation, which hides the player a second later and starts
 * GameController's delayed game over. ResetPlayer restores the camera, transform and tilt count.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public int degreeIndex;
    public bool fire;
    public bool borderCollision;
    private bool jetPackDecreased = false;
    public float dragTime;
    public float fireRate;
    float nextFire;
    public Transform shotSpawnL;
    public Transform shotSpawnR;
    public GameObject captain;
    public ParticleSystem jetpackL;
    public ParticleSystem jetpackR;
    public GameObject shot;

    public AudioSource jetPackSourceL;
    public AudioSource jetPackSourceR;


    int xBorder;

    private void Start()
    {
         xBorder = GameController.ins.screenWidthX;

    }



    public void Update()
    {

        if (GameController.ins.gameActive)
        {
            // Player Movement
            if (Input.GetMouseButton(0))
            {
                // fire is armed only while the button is held and is cleared after each volley. A
                // volley therefore needs the button down in a frame after fireRate has elapsed.
                fire = true;
                GameController.ins.menuController.levelProcess.value = CalculateLevelProcess();

                

                // Stopping the shrink and resetting the flag lets the next release start a new
                // shrink from 100.
                StopCoroutine("DecreaseJetpackGass");
                jetPackDecreased = false;

                // Kills any pending sink tween so it does not pull against the upward
                // MovePosition.
                DOTween.Kill("FallDown");

                jetpackR.maxParticles = 100;
                jetpackL.maxParticles = 100;

                Vector3 mouseVec = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));


                // Lerp by dragTime covers a fraction of the gap each frame. From X 0 toward a
                // pointer at 5 (clamped to 2) with dragTime 0.1, the new X is 0.2. Y rises 0.05
                // per held frame, about 3 units per second at the 60 fps target.
                GetComponent<Rigidbody2D>().MovePosition(new Vector2(Mathf.Lerp(transform.position.x,Mathf.Clamp(mouseVec.x, -2f, 2f), dragTime), transform.position.y+0.05f));

               
                if (mouseVec.x < transform.position.x )
                {
                    captain.gameObject.transform.GetComponent<SpriteRenderer>().flipX = true;
                    // A new RotatePlayerRoutine starts on every held frame, and each one applies
                    // at most one 2° step.
                    StartCoroutine("RotatePlayerRoutine", 1);
                }
                else
                {
                    captain.gameObject.transform.GetComponent<SpriteRenderer>().flipX = false;
                    StartCoroutine("RotatePlayerRoutine", -1);
                }
            }
            else
            {
                //reverse jetpack particles if player stop swiping
                if (!jetPackDecreased)
                {
                    jetPackDecreased = true;
                    StartCoroutine("DecreaseJetpackGass");
                }

                //falling down until -0.3f -> from y positiion
                if (transform.position.y > -0.3f)
                {
                    transform.DOMoveY(transform.position.y - 0.01f, 0.1f, false).SetId("FallDown");
                }
                
            }

            // Firing
            if (fire == true && Time.time > nextFire)
            {
                // fireRate is the minimum number of seconds between volleys. Each volley spawns
                // two shots, one at each spawn point.
                nextFire = Time.time + fireRate;
                Instantiate(shot, shotSpawnL.position, transform.rotation, GameController.ins.menuController.shotContainer.transform);
                Instantiate(shot, shotSpawnR.position, transform.rotation, GameController.ins.menuController.shotContainer.transform);
                fire = false;
            }

            // Player Gone Start Level Completed process
            if (transform.position.y >= GameController.ins.levelCompletePositionY)
            {
                // This check runs every frame. LevelUp clears gameActive, so the score is added
                // only once.
                Debug.Log("Level Completed");
                GameController.ins.dataController.AddScore(100);

                GameController.ins.LevelUp();

            }
        }
    }

    IEnumerator RotatePlayerRoutine(int direction)
    {

        // degreeIndex counts tilt steps. It is tested before it changes, so it can reach 11 or
        // -11, e.g. at 10 it still increments to 11.
        if (direction == 1)
        {
            if (degreeIndex <= 10)
            {
                degreeIndex++;
                // While borderCollision is set, the count still changes but no rotation is
                // applied.
                if (!borderCollision)
                {
                    transform.DOLocalRotate(new Vector3(0, 0, 2) * direction, 0.01f, RotateMode.LocalAxisAdd).SetId("rotatePlayer");

                }

            }
        }
        else if (direction == -1)
        {
            
            if (degreeIndex >= -10)
            {
                degreeIndex--;

                if (!borderCollision)
                {
                    transform.DOLocalRotate(new Vector3(0, 0, 2) * direction, 0.01f, RotateMode.LocalAxisAdd).SetId("rotatePlayer");

                }

            }
        }

        yield return new WaitForSeconds(0.01f);
    }
    
    public float CalculateLevelProcess()
    {
        // levelCompletePositionY must be non-zero. The result is 0 at Y 0 and negative below it.
        return (this.transform.position.y / GameController.ins.levelCompletePositionY);
        
    }

    IEnumerator DecreaseJetpackGass()
    {
        // Steps 100, 90 … 0 over ten 0.01 s waits. The loop ends on exactly 0 because the 10-unit
        // step divides 100.
        int decreaseValue = 100;

        while(decreaseValue != 0 )
        {
            decreaseValue -= 10;
            jetpackL.maxParticles = decreaseValue;
            jetpackR.maxParticles = decreaseValue;
            yield return new WaitForSeconds(0.01f);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Spike")
        {
            Debug.Log("Player collided to Spike");


            ExplositionAnimation();
        }
    }
    /// <summary>
    /// Reached from a Spike collision or from Digger. The scale pulses between 0.5 and 0.3 twice in
    /// four 0.25 s tweens, ending at 1 s to match the wait in PlayerExplositionEffect.
    /// </summary>
    public void ExplositionAnimation()
    {
        GetComponent<SpriteRenderer>().DOFade(0.5f, 2f);
        captain.transform.GetComponent<SpriteRenderer>().DOFade(0.5f, 2f);

        transform.DOScale(new Vector3(0.5f, 0.5f, 1) , 0.25f );
        transform.DOScale(new Vector3(0.3f, 0.3f, 1), 0.25f).SetDelay(0.25f);
        transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.25f).SetDelay(0.5f);
        transform.DOScale(new Vector3(0.3f, 0.3f, 1), 0.25f).SetDelay(0.75f);

        StartCoroutine("PlayerExplositionEffect");

    }

    IEnumerator PlayerExplositionEffect()
    {
        yield return new WaitForSeconds(1f);

        // The explosion is spawned at the player's last position before the player is deactivated.
        // LateGameOver runs on GameController because coroutines on this object stop once it is
        // inactive.
        GameController.ins.menuController.ExplositionEffect(transform.position);
        transform.gameObject.SetActive(false);
        GameController.ins.StartCoroutine("LateGameOver");
    }

    public void ResetPlayer()
    {

        // Returns the camera to (0,3,-10) and the player to (0,1,0) at scale 0.3, which undoes the
        // explosion pulses. The body fades back to full alpha and the captain's tint returns to
        // white. degreeIndex is zeroed to match the cleared rotation.
        GameController.ins.mainCamera.transform.position = new Vector3(0, 3, -10);
        GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
        captain.transform.GetComponent<SpriteRenderer>().color = Color.white;

        transform.rotation = new Quaternion(0, 0, 0, 0);
        transform.position = new Vector3(0, 1, 0);
        transform.localScale = Vector3.one * 0.3f;
        degreeIndex = 0;


    }
}
