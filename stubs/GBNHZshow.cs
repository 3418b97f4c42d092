// A plain stand-in for the ad service, an outside service that is not rebuilt here:
// it shows no ad, it says on standard output that one was shown.
using UnityEngine;

public class GBNHZshow : MonoBehaviour {
  public void ShowNow() {
    System.Console.WriteLine("Ad shown");
  }
}
