using UnityEngine;
using UnityEngine.UI;

public class Money : MonoBehaviour
{
    public Text moneyText;  // shows the player's balance, kept under "MONEY"

    void Start()
    {
        RefreshMoney();
    }

    // Takes the price off the balance when it covers it; otherwise nothing changes.
    public bool Purchase(int price)
    {
        int money = PlayerPrefs.GetInt("MONEY");
        if (money < price)
            return false;

        PlayerPrefs.SetInt("MONEY", money - price);
        PlayerPrefs.Save();
        RefreshMoney();
        return true;
    }

    public void RefreshMoney()
    {
        moneyText.text = "$" + PlayerPrefs.GetInt("MONEY");
    }
}
