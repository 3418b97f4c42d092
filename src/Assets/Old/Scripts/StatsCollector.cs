/*
 * Holds run statistics addressed by string keys. "record_distance" and "total_tries" persist
 * through PlayerPrefs, while "temp_" keys touch in-memory fields of the scene's single instance.
 * PushStat writes and GetStat reads; both ignore unknown keys, and GetStat returns 0 for them.
 */
using UnityEngine;

public class StatsCollector : MonoBehaviour {
    private static StatsCollector _instance;
    int collectedMoney;
    int collectedMoneyInRun;
    float distance;

    /// <summary>
    /// Located lazily with FindObjectOfType and then cached; while none exists in the scene it
    /// returns null and searches again on the next access.
    /// </summary>
    public static StatsCollector Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(StatsCollector)) as StatsCollector;
            }
            return _instance;
        }
    }

    void Awake() {
        Clear();
    }

    /// <summary>
    /// Resets money and distance only; collectedMoneyInRun is changed only by temp_addMoney and
    /// temp_SetMoneyInRun.
    /// </summary>
    public void Clear()
    {
        collectedMoney = 0;
        distance = 0;
    }

    public void PushStat(string name, float value = 0)
    {
        if (name == "record_distance")
        {
            // Truncates to two decimals, then keeps the larger of the stored and new values:
            // 12.347 becomes 12.34, which replaces a stored 10 but not 15.
            PlayerPrefs.SetFloat("record_distance", Mathf.Max(PlayerPrefs.GetFloat("record_distance", 0), Mathf.Floor(value * 100) * 0.01f));
        }
        else
        if (name == "total_tries")
        {
            // The value argument is ignored; each call adds one.
            PlayerPrefs.SetInt("total_tries", PlayerPrefs.GetInt("total_tries", 0) + 1);
        }
        else
        if (name == "temp_addMoney")
        {
            collectedMoney++;
            collectedMoneyInRun++;
        }
        else
        if (name == "temp_addDistance")
        {
            distance += Mathf.Floor(value * 100) * 0.01f;
        }
        else
        if (name == "temp_SetMoneyInRun")
        {
            // FloorToInt rounds down, so 3.9 sets 3.
            collectedMoneyInRun = Mathf.FloorToInt(value);
        }

    }

    public float GetStat(string name)
    {
        if (name == "record_distance")
        {
            return PlayerPrefs.GetFloat("record_distance", 0);
        }
        else
            if (name == "total_tries")
            {
                return PlayerPrefs.GetInt("total_tries", 0);
            }
        else
                if (name == "temp_getMoney")
                {
                    return collectedMoney;
                }
        else
                    if (name == "temp_getDistance")
                    {
                        return Mathf.Floor(distance * 100) * 0.01f;
                    }
        else
                        if (name == "temp_getMoneyInRun")
                        {
                            return collectedMoneyInRun;
                        }
        return 0;
    }


}
