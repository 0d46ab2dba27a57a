/*
 * Picks a random travel direction on start, then spawns trains as its own children forever. Trains
 * come 2 s apart, with a 5 s pause after every fifth one. Each train's start point and flag are
 * set from the direction, and its movement coroutine receives the direction.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Telpher : MonoBehaviour
{
    private int direction;
    private int trainCount;

    private void Start()
    {
        DecideDirection();
    }
    IEnumerator TrainSpawn()
    {

        while (true)
        {
            GameObject train = Instantiate(GameController.ins.spawner.trainPrefab, transform.position, new Quaternion(0, 0, 0, 0), transform);
            trainCount++;
            // When the telpher is turned 180 about z, each train is turned 180 about y to match.
            if ((int)transform.rotation.eulerAngles.z == 180)
            {
                train.transform.rotation = new Quaternion(0, 180, 0, 0);
            }
            if (direction == 1)
            {
                // Direction 1 starts the train at local x 1 and marks it leftToRight for Train's
                // despawn check. Direction -1 starts it at local x -18.
                train.transform.localPosition = new Vector3(1, -1.3f, 0);
                train.GetComponent<Train>().leftToRight = true;
            }
            else
            {
                train.transform.localPosition = new Vector3(-18, -1.3f, 0);
            }

            train.GetComponent<Train>().StartCoroutine("TrainMove", direction);

            // Counts 1 to 4 wait 2 s, and count 5 waits 5 s and resets. For example, trains appear
            // at 0, 2, 4, 6 and 8 s, then the sixth at 13 s.
            if (trainCount % 5 == 0)
            {
                trainCount = 0;
                yield return new WaitForSeconds(5);
            }
            else
            {
                yield return new WaitForSeconds(2);
            }

        }
    }
    private void DecideDirection()
    {
        if (Random.Range(0, 2) == 0)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }
        StartCoroutine("TrainSpawn");
    }
}
