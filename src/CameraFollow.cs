/*
 * Eases the camera toward the player, keeping the offset measured at Start, but only while the
 * game is active and the player is above y = 1.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float ease = 0.1f;
    public GameObject player;
    public float speed;
    public Vector3 difference;

    void Start()
    {
        difference = transform.position - player.transform.position;
    }

    void Update()
    {
        if (GameController.ins.gameActive && player.transform.position.y > 1)
        {
            // With ease 0.1 the camera closes 10% of the gap each frame; z stays at -10.
            transform.position = Vector3.Lerp(transform.position, new Vector3(player.transform.position.x + difference.x, player.transform.position.y + difference.y, -10), ease);
        }
    }
}
