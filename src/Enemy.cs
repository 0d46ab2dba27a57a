/*
 * Enemy that waits until the player climbs to within five units below it. It then starts one
 * coroutine that spawns a Digger every second for as long as the game stays active. The firing
 * side is read once from the parent's Y rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    bool shotRoutineCalled = false;
    public GameObject enemyWeapon;
    public  bool rightSide = true;
    void Start()
    {
        // A parent turned 180° about Y marks a left-side enemy. The cast truncates, so an angle
        // such as 179.9 reads as 179 and keeps rightSide true.
        if ((int)transform.parent.rotation.eulerAngles.y == 180)
        {
            rightSide = false;  
            Debug.Log("Leftside true");
        }
    }

    void Update()
    {
        if (GameController.ins.gameActive)
        {
            if ((int)GameController.ins.playerController.transform.position.y + 5 >= (int)transform.position.y)
            {
                // The flag stops Update from starting another coroutine each frame. Nothing here
                // clears it, so firing ends only when the loop sees gameActive false.
                if (!shotRoutineCalled)
                {
                    shotRoutineCalled = true;
                    StartCoroutine("ShotRoutine");
                }

            }


        }

    }

    IEnumerator ShotRoutine()
    {

        while (GameController.ins.gameActive)
        {
            GameObject enemyBullet = Instantiate(enemyWeapon, transform.position, transform.rotation, GameController.ins.spawner.diggerContainer );
            enemyBullet.transform.localScale = Vector3.one * .6f;

            if(rightSide)
            {
                enemyBullet.GetComponent<Digger>().fromRight = true;
            }
            enemyBullet.GetComponent<Digger>().StartRotate();
            yield return new WaitForSeconds(1f);
        }

    }

}
