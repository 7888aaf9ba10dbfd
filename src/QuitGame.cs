/*
 * Popup whose Init only registers it as the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGame : PopupUI
{
    public static QuitGame instance;

    public void Init()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
