/*
 * Displays one shop item whose name, price and owned state come from PlayerPrefs keys built from
 * the item type and number. Init loads these values, and Buy deducts "money" and stores ownership.
 * UpdateItem shows the buy button or the lock and nem visuals by comparing the price with the
 * current money.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
  public Image image;

  public Text itemName;

  public Text itemValue;

  public Button buyButton;

  public GameObject soldButton;

  public Image coinImage;

  public Image lockImage;

  public GameObject selection;

  public Text selectText;

  public GameObject nemObject;

  public Image accelBar;

  public Image frictBar;

  public Image turnBar;

  public bool isSold;

  public int value;

  public string ident;

  public int itemNumber;

  public string itemType;

  /// <summary>
  /// Keys join type and number with underscores, so type "car" with number 3 reads "value_car_3".
  /// Call this before Buy or UpdateItem, because it sets value, itemType and itemNumber.
  /// </summary>
  public void Init(string type, int number)
  {
    itemNumber = number;
    itemType = type;
    ident = PlayerPrefs.GetString("itemName_" + type + "_" + number);
    value = PlayerPrefs.GetInt("value_" + type + "_" + number);
    itemValue.text = value.ToString();
    itemName.text = ident;
    // A stored 1 marks the item as owned. A missing key defaults to 0, which leaves the item for
    // sale.
    if (PlayerPrefs.GetInt("item_" + type + "_" + number, 0) == 1)
    {
      lockImage.gameObject.SetActive(false);
      soldButton.SetActive(true);
      buyButton.gameObject.SetActive(false);
      itemValue.gameObject.SetActive(false);
      itemValue.gameObject.SetActive(false);
      isSold = true;
    }

    UpdateItem();
  }

  public void Buy()
  {
    LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", itemName.text);
    int money = PlayerPrefs.GetInt("money");
    // A purchase happens only when the item is affordable and not yet owned. The ad counter below
    // runs either way.
    if (money >= value && !isSold)
    {
      print(money);
      print(value);
      money = money - value;
      PlayerPrefs.SetInt("money", money);
      PlayerPrefs.SetInt("item_" + itemType + "_" + itemNumber, 1);
      print(money);
      isSold = true;
      soldButton.SetActive(true);
      GameController.Instance.mkc.UpdateItems();
    }
    GameController.Instance.Ads_counter("buyCart");
  }

  public void UpdateItem()
  {
    if (isSold) 
    {
      buyButton.gameObject.SetActive(false);
      lockImage.gameObject.SetActive(false);
      nemObject.SetActive(false);
    } else 
    {
      // With value 100 and money 100 the buy button shows. Lock and nem appear only when money is
      // less than value.
      buyButton.gameObject.SetActive(value <= PlayerPrefs.GetInt("money"));
      lockImage.gameObject.SetActive(value > PlayerPrefs.GetInt("money"));
      nemObject.SetActive(value > PlayerPrefs.GetInt("money"));
    }
  }

  public void Select(bool selected)
  {
    selection.SetActive(selected);
    if (selected)
    {
      selectText.text = "Selected";
    } else 
    {
      selectText.text = "Select";
    }
  }

  public void SelectYourself()
  {
    MarketController.Instance.SelectItem(itemNumber);
  }
}
