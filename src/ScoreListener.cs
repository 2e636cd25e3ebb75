using UnityEngine;
using UnityEngine.UI;

public class ScoreListener : MonoBehaviour
{
    public int money;               // what the race earned
    public Text moneyEarned;        // shows what the race earned
    public GameObject doubleButton; // doubles the earnings through a rewarded video

    void Start()
    {
        moneyEarned.text = money.ToString();
    }

    public void AddMoney()
    {
        PlayerPrefs.SetInt("MONEY", PlayerPrefs.GetInt("MONEY") + money);
        PlayerPrefs.Save();
    }

    public void DoubleButtonOff()
    {
        doubleButton.SetActive(false);
    }
}
