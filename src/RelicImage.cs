using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RelicImage : MonoBehaviour
{
    public string listenName;
    
    // Start is called before the first frame update
    void Start()
    {
        GameManager.OnValuesUpdated += onCheck;
        onCheck();
    }

    private void OnDisable()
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
