/*
 * Runs a shop screen with a "cart" page and a second page, keeping money, purchases and each
 * page's chosen item in PlayerPrefs. ChangePage rebuilds a horizontal row of ShopItem prefabs from
 * the count stored under "numberOf" + page and scrolls the row to the stored choice; Right and
 * Left scroll it one item width at a time. UpdateItems refreshes money labels, the jump upgrade
 * bar, the continue count and the arrow buttons after each action. Access goes through a singleton
 * that is found or created on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketController : MonoBehaviour
{
  private static MarketController _instance;

  [Header("setup")] 
  public string currentPage;

  public Object shopItem;

  public GameObject content;

  public Text moneyMarketValue;

  public Text moneyBurstValue;

  public Text nextPageText;

  public GameObject rightButton;

  public GameObject leftButton;

  public Sprite[] humanSprites;

  public Sprite[] locationSprites;

  [Header("info")]
  public List<ShopItem> shopItems;

  public int currentSelection;

  public int currentItem;

  [Header("references")]
  public Image cartButtonImage;

  public Image persButtonImage;

  public Image jumpCooldownBar;

  public GameObject jumpCooldownObject;

  public Text jumpCooldownValue;

  public Text continueNum;

  #region singleton
  /// <summary>
  /// Returns the scene's MarketController, creating one on a new "ItemsHolder" object when none
  /// exists.
  /// </summary>
  public static MarketController Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = FindObjectOfType<MarketController>();
        if (_instance == null)
        {
          var go = new GameObject("ItemsHolder");
          _instance = go.AddComponent<MarketController>();
        }
      }
  
      return _instance;
    }
  }
  #endregion

  private int numberOfItems;

  private float itemWidth;

  void OnEnable()
  {
    ChangePage("cart");
  }

  public void BuyContinue()
  {
    // Costs 50 money; the stored count is capped at 9.
    if (PlayerPrefs.GetInt("money") >= 50 && PlayerPrefs.GetInt("continueCount", 0) < 9)
    {
      PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - 50);
      PlayerPrefs.SetInt("continueCount", PlayerPrefs.GetInt("continueCount", 0) + 1);
    }

    UpdateItems();
  }

  public void UpgradeJumpCooldown()
  {
    // Price comes from "value_jump_" + level, 50 when unset; buying works only while currentJump
    // is below numberOfJump.
    if (PlayerPrefs.GetInt("money") >= PlayerPrefs.GetInt("value_jump_" + PlayerPrefs.GetInt("currentJump", 1), 50) && PlayerPrefs.GetInt("currentJump", 0) < PlayerPrefs.GetInt("numberOfJump", 0))
    {
      PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - PlayerPrefs.GetInt("value_jump_" + PlayerPrefs.GetInt("currentJump", 1), 50));
      GameController.Instance.Ads_counter("buyStat");
      PlayerPrefs.SetInt("currentJump", PlayerPrefs.GetInt("currentJump", 0) + 1);
      LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade", "jump_" + PlayerPrefs.GetInt("currentJump", 0));
    }

    UpdateItems();
  }

  public void Right()
  {
    if (currentSelection < shopItems.Count - 1) 
    {
      currentSelection++;
      RectTransform rt = content.GetComponent<RectTransform>();
      rt.localPosition = rt.localPosition - new Vector3(itemWidth, 0, 0);
      leftButton.SetActive(true);
      rightButton.SetActive(true);
    }
    UpdateItems();
  }

  public void Left()
  {
    if (currentSelection > 0) 
    {
      currentSelection--;
      RectTransform rt = content.GetComponent<RectTransform>();
      rt.localPosition = rt.localPosition + new Vector3(itemWidth, 0, 0);
    }
    UpdateItems();
  }

  public void UpdateItems()
  {
    // Maps the level onto 0.02–1: level 2 of 5 gives 0.02 + 0.4 × 0.98 = 0.412.
    jumpCooldownBar.fillAmount = 0.02f + (float)PlayerPrefs.GetInt("currentJump", 1) / PlayerPrefs.GetInt("numberOfJump", 100) * 0.98f;
    jumpCooldownValue.text = PlayerPrefs.GetInt("value_jump_" + PlayerPrefs.GetInt("currentJump", 1), 50).ToString();

    // Hides the upgrade once the last level is reached.
    if (PlayerPrefs.GetInt("currentJump", -1) == PlayerPrefs.GetInt("numberOfJump", 0))
    {
      jumpCooldownObject.SetActive(false);
    }

    continueNum.text = "x" + PlayerPrefs.GetInt("continueCount", 0).ToString();
    moneyMarketValue.text = PlayerPrefs.GetInt("money").ToString();
    moneyBurstValue.text = PlayerPrefs.GetInt("money").ToString();
    if (shopItems != null)
    {
      for (int i = 0; i < shopItems.Count; i++)
      {
        shopItems[i].Init(currentPage, i);
      }
    }
    // With a single item the first branch wins, showing left and hiding right.
    if (currentSelection == shopItems.Count - 1)
    {
      leftButton.SetActive(true);
      rightButton.SetActive(false);
    }
    else if (currentSelection == 0)
    {
      leftButton.SetActive(false);
      rightButton.SetActive(true);
    }
    else
    {
      leftButton.SetActive(true);
      rightButton.SetActive(true);
    }
  }

  public void ChangePage(string page)
  {
    currentPage = page;
    currentItem = PlayerPrefs.GetInt("current" + currentPage);
    currentSelection = 0;
    // Old items are destroyed only if the previous page had any.
    if (numberOfItems > 0 )
    {
      for(int i = 0; i < shopItems.Count; i++) 
      {
        Destroy(shopItems[i].gameObject);
      }
    }
    numberOfItems = PlayerPrefs.GetInt("numberOf" + currentPage, 0);
    shopItems = new List<ShopItem>();
    currentItem = PlayerPrefs.GetInt("current" + currentPage, 0);

    Sprite[] sprites;
    if (currentPage == "cart")
    {
      sprites = humanSprites;
      nextPageText.text = "Next";
      cartButtonImage.color = new Color(0.6f, 0.6f, 0.6f);
      persButtonImage.color = new Color(1f, 1f, 1f);
    } else {
      sprites = locationSprites;
      nextPageText.text = "Start";
      cartButtonImage.color = new Color(1f, 1f, 1f);
      persButtonImage.color = new Color(0.6f, 0.6f, 0.6f);
    }

    for (int i = 0; i < numberOfItems; i++)
    {
      var item = Instantiate(shopItem, Vector3.zero, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
      item.transform.SetParent(content.transform);
      if (i < sprites.Length)
      {
        item.GetComponent<ShopItem>().image.sprite = sprites[i];
      }
      item.transform.localScale = new Vector2(1f, 1f);
      // Width is read from each new item; the last value drives scrolling.
      itemWidth = item.GetComponent<RectTransform>().sizeDelta.x;
      item.transform.localPosition = new Vector2(itemWidth * (i), 0);
      item.GetComponent<ShopItem>().Init(currentPage, i);
      shopItems.Add(item.GetComponent<ShopItem>());
    }
    currentSelection = currentItem;
    // Requires the stored index to lie within the new item count.
    shopItems[currentItem].Select(true);

    // Shifts the row left by width × selection so the chosen item sits at x 0.
    content.GetComponent<RectTransform>().localPosition = new Vector3(itemWidth * currentSelection * -1, 0f, 0f);
    UpdateItems();
  }

  public void SelectItem(int selection) 
  {
    // Only sold items can be chosen; the choice is saved under "current" + page.
    if (shopItems[selection].isSold) {
      shopItems[currentItem].Select(false);
      currentItem = selection;
      shopItems[currentItem].Select(true);
      PlayerPrefs.SetInt("current" + currentPage, currentItem);
    }
  }
}
