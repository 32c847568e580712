/*
 * Handles the main menu buttons. Each plays the "Button" sound through MasterAudio and then
 * toggles music, opens the leaderboard, opens an external link or opens the rating page; the music
 * choice is kept in PlayerPrefs and the toggle sprite mirrors it.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public Image musicToggle;
    public Sprite musicOn, musicOff;

    // Use this for initialization
    void Start()
    {
        // "Music" holds 0 for on and 1 for muted, and a missing key reads as 0, so music starts
        // on. A saved mute is applied to the bus again here, and the sprite is set to match.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            musicToggle.sprite = musicOn;
        }
        else
        {
            MasterAudio.MuteBus("Music");
            musicToggle.sprite = musicOff;
        }
    }

    public void showLeaderboards()
    {
        MasterAudio.PlaySound("Button");
        // The camera tagged MainCamera is looked up on every click, and its LeaderBoards component
        // opens the board.
        GameObject.FindWithTag("MainCamera").GetComponent<LeaderBoards>().openLeaderBoard();
    }

    public void toggleMusic()
    {
        // The stored value, the bus and the sprite are flipped together so all three stay in step.
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            PlayerPrefs.SetInt("Music", 1);
            MasterAudio.MuteBus("Music");
            musicToggle.sprite = musicOff;
        }
        else
        {
            PlayerPrefs.SetInt("Music", 0);
            MasterAudio.UnmuteBus("Music");
            musicToggle.sprite = musicOn;
        }
        MasterAudio.PlaySound("Button");
    }

    public void openFacebook()
    {
        MasterAudio.PlaySound("Button");
        GetComponent<LinkOpener>().openFacebook();
    }

    public void openAppstore()
    {
        MasterAudio.PlaySound("Button");
        Application.OpenURL("market://search?q=pub:ValriRo");
    }

    public void rateApp()
    {
        MasterAudio.PlaySound("Button");
        AndroidNativeUtility.OpenAppRatingPage("market://details?id=com.ValriRo.ClickAhoy");
    }
}
