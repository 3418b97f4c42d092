/*
 * Moves the player forward at rising speed and handles lane changes and a cooldown-limited jump,
 * from arrow keys or direct calls. Lanes are −1, 0 and 1 in position, each change sent to the
 * animator as a trigger. Init resets speed and lane and derives the jump cooldown from the stored
 * upgrade level; Update acts only while inGame is true, which Continue sets and EndGame clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
  private const float PLAYER_XSPEED = 0.8f;

  private const float JUMP_COOLDOWN_MAX = 3f;

  private const float JUMP_COOLDOWN_MIN = 1f;

  public float PLAYER_SPEED = 20f;

  public float speed = 4f;

  public bool inGame;

  [Header("references")]

  public Animator horizontalAnimator;

  public Animator verticalAnimator;

  public GameObject playerContainer;

  public Image jumpCooldownSprite;

  private int position;

  public float jumpCooldown;

  public float jumpCooldownMax;

  public void Init()
  {
    position = 0;
    speed = 4;
    playerContainer.SetActive(false);
    jumpCooldownSprite.gameObject.SetActive(false);
    jumpCooldown = -1f;
    // Share of upgrades bought; Mathf.Lerp clamps it to 0–1, so the cooldown runs from 3 s down to
    // 1 s, e.g. 2 of 4 gives 2 s.
    float upgradePercent = PlayerPrefs.GetInt("currentJump", -1)/(float)PlayerPrefs.GetInt("numberOfJump", 0);
    jumpCooldownMax = Mathf.Lerp(JUMP_COOLDOWN_MAX, JUMP_COOLDOWN_MIN, upgradePercent);
    horizontalAnimator.SetFloat("speed", 1);
  }

  public void MoveLeft()
  {
    // From lane −1 nothing happens; the clamp keeps position within −1..1.
    if (position >= 0)
    {
      position--;
      position = Mathf.Clamp(position, -1, 1);
      horizontalAnimator.SetTrigger("left");
    }
  }

  public void MoveRight()
  {
    if (position <= 0)
    {
      position++;
      position = Mathf.Clamp(position, -1, 1);
      horizontalAnimator.SetTrigger("right");
    }
  }

  public void MoveUp()
  {
    // A jump needs the cooldown below zero; Init sets −1 so the first jump is free.
    if (jumpCooldown < 0f)
    {
      jumpCooldown = jumpCooldownMax;
      GameController.Instance.jumpSound.Play();
      jumpCooldownSprite.gameObject.SetActive(true);
      verticalAnimator.SetTrigger("jump");
      StartCoroutine(LateLandingSound());
    }
  }

  private IEnumerator LateLandingSound()
  {
    // The landing sound plays 0.8 s after the jump starts.
    yield return new WaitForSeconds(0.8f);
    GameController.Instance.landingSound.Play();
  }

  public void EndGame()
  {
    inGame = false;
    horizontalAnimator.SetFloat("speed", 0);
  }

  public void Continue()
  {
    inGame = true;
    horizontalAnimator.SetFloat("speed", 1);
  }

  void OnEnable()
  {
  }

  // Update is called once per frame
  void Update ()
  {
    if (inGame)
    {
      UpdateTap();
      UpdateMove();
      // The fill shows the share of cooldown left, and the icon hides once it runs out.
      if (jumpCooldown > 0f)
      {
        jumpCooldown -= Time.deltaTime;
        jumpCooldownSprite.fillAmount = jumpCooldown / jumpCooldownMax;
        if (jumpCooldown < 0f) {
          jumpCooldownSprite.gameObject.SetActive(false);
        }
      }
    }
  }

  void UpdateMove()
  {
    playerContainer.transform.position += new Vector3(0f, 0f, speed * Time.deltaTime);
    // Speed gains 0.5 per second up to PLAYER_SPEED: from 4 to 20 takes 32 s.
    speed = Mathf.Min(PLAYER_SPEED, speed + 0.5f * Time.deltaTime);
  }

  void UpdateTap()
  {
    if (Input.GetKeyDown(KeyCode.LeftArrow))
    {
      MoveLeft();
    }
    if (Input.GetKeyDown(KeyCode.RightArrow))
    {
      MoveRight();
    }
    if (Input.GetKeyDown(KeyCode.UpArrow))
    {
      MoveUp();
    }
  }
}
