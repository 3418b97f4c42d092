/*
 * When a collider tagged Player enters it, plays the coin sound, pushes temp_addMoney and hides
 * the coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            GameController.Instance.coinSound.Play();
            StatsCollector.Instance.PushStat("temp_addMoney");
            GameController.Instance.mc.HideItem(gameObject);
        }
    }
}
