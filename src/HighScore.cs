using UnityEngine;
using TMPro;

/// <summary>
/// Kills and page are stored as floats in PlayerPrefs under "HighScore" and "Page".
/// </summary>
public class HighScore : MonoBehaviour
{
    public TextMeshProUGUI highscoreDisplay;
    /// <summary>
    /// Taken from the saved total on Start, so kills go on counting across scenes.
    /// </summary>
    public float kills; 

    public TextMeshProUGUI pageDisplay;

    /// <summary>
    /// Likewise taken from the saved page on Start.
    /// </summary>
    public float pagelevel = 1;
     
    // Start is called before the first frame update
    void Start()
    {
        kills = PlayerPrefs.GetFloat("HighScore", 0);
        pagelevel = PlayerPrefs.GetFloat("Page", 1);
        highscoreDisplay.text = "Kills: " + PlayerPrefs.GetFloat("HighScore", 0);
        pageDisplay.text = "Page: " + PlayerPrefs.GetFloat("Page", 1);
       
    }
    
    public void UpdateScore () {
        kills ++;
        PlayerPrefs.SetFloat("HighScore",kills);
        highscoreDisplay.text = "Kills: " + PlayerPrefs.GetFloat("HighScore", 0);
    }

    public void UpdatePage () {
        pagelevel ++;
        PlayerPrefs.SetFloat("Page",pagelevel);
        pageDisplay.text = "Page: " + PlayerPrefs.GetFloat("Page", 1);
    }
    /// <summary>
    /// Removing the keys makes the next display show the defaults, 0 kills and page 1.
    /// </summary>
    public void ResetScore () {
       PlayerPrefs.DeleteKey("HighScore");
       PlayerPrefs.DeleteKey("Page");
    }
}
