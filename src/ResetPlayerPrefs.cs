/*
 * Erases every saved PlayerPrefs key as soon as this object awakes.
 */
using UnityEngine;

public class ResetPlayerPrefs : MonoBehaviour
{

    public void Awake()
    {
        PlayerPrefs.DeleteAll();
        Debug.Log("Playerpefs deleted!");
    }
}
