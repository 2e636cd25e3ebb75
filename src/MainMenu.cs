/*
 * Shows the in-app store panel by setting its object active.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject iapPanel; // in-app store panel

    public void OpenIAP()
    {
        iapPanel.SetActive(true);
    }
}
