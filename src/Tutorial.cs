/*
 * Freezes game time while shown; Close hides it and resumes normal speed.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    public void Close(){
        gameObject.SetActive(false);
        Time.timeScale = 1;
    }

}
