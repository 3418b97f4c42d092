/*
 * Plays a crash sound and ends the game when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            GameController.Instance.crashSound.Play();
            GameController.Instance.EndGame(transform.parent.gameObject);
        }
    }
}
