/*
 * Opens one fixed Facebook page through Application.OpenURL when openFacebook is called.
 */
using UnityEngine;

public class LinkOpener : MonoBehaviour
{
    public void openFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ValriRo");
    }
}
