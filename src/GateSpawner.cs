/*
 * Attached to a wall, it spawns children under itself: a gate in 80% of calls, a telpher, or a
 * randomly picked obstacle rock. Gates and rocks get a random local height. A wall turned 180°
 * about Z gets its child turned 180° about Y.
 */
using UnityEngine;

public class GateSpawner : MonoBehaviour
{

    int randomPositionY;

    public void CreateGate()
    {
        if (GateCreateChance())
        {

            // Because the wall is the parent, the local position set below is relative to the
            // wall. The gate therefore sits 3 units toward the wall's local negative X.
            GameObject gate = Instantiate(GameController.ins.spawner.gatePrefab, transform.position, new Quaternion(0, 0, 0, 0), transform);

            if((int)transform.rotation.eulerAngles.z == 180)
            {
                gate.transform.rotation = new Quaternion(0, 180, 0, 0);
            }


            gate.transform.localScale = new Vector3(2.5f, 2.5f, 1);
            gate.transform.localPosition = new Vector3(-3, CalculateRandomY(), 0);


        }
    }

    bool GateCreateChance()
    {
        // Range(0, 100) yields 0 to 99, and values 0 to 79 create a gate: 80 of 100 outcomes.
        if (Random.Range(0, 100) < 80)
        {
            return true;
        }

        Debug.Log("There is no gate in this wall");
        return false;
    }
    int CalculateRandomY()
    {
        // The integer max is excluded, so heights run from -6 to 6 inclusive, which is 13 possible
        // values.
        randomPositionY = Random.Range(-6, 7);
        return randomPositionY;
    }


    public void CreateTelpher()
    {
        GameObject telpher = Instantiate(GameController.ins.spawner.telpherPrefab, transform.position, new Quaternion(0, 0, 0, 0), transform);

        if ((int)transform.rotation.eulerAngles.z == 180)
        {
            telpher.transform.rotation = new Quaternion(0, 180, 0, 0);
        }

    }

    public void ObstacleWallSpawn()
    {
        // The index runs from 0 to Length - 1. The array must hold at least one prefab, or the
        // indexing below throws.
        int randomPick = Random.Range(0, GameController.ins.spawner.obstacleRockPrefabs.Length);
        GameObject obstacle = Instantiate(GameController.ins.spawner.obstacleRockPrefabs[randomPick], transform.position, new Quaternion(0, 0, 0, 0), transform);


        if ((int)transform.rotation.eulerAngles.z == 180)
        {
            obstacle.transform.rotation = new Quaternion(0, 180, 0, 0);
        }

        obstacle.transform.localScale = new Vector3(0.9f, 0.6f, 1);
        obstacle.transform.localPosition = new Vector3(-1.5f, CalculateRandomY(), 0);


    }

}
