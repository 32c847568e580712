using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RelicImage : MonoBehaviour
{
    public string listenName;
    
    // Start is called before the first frame update
    void Start()
    {
        GameManager.OnValuesUpdated += onCheck;
        // An inactive object never starts, so the image starts active and hides itself here.
        gameObject.SetActive(false);
        onCheck();
    }

    // Not OnDisable: the hidden image must keep listening to show itself.
    private void OnDestroy()
    {
        GameManager.OnValuesUpdated -= onCheck;
    }
    /// <summary>
    /// This only ever activates the object; it never hides it again when the boost drops back to 1.
    /// </summary>
    void onCheck()
    {

        if(ObscuredPrefs.GetFloat(listenName + "Boost") > 1)
        {
            gameObject.SetActive(true);
        }
    }
}
