using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu: endless mode, the car and the game mode, and the loading panel.
/// </summary>
public class MainMenuManager : MonoBehaviour {

    public static bool Endless;
    public static MainMenuManager Instance;

    public GameObject LoadingPanel;

    void Awake ()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        // Statics keep their values across scene loads, so endless mode is cleared here.
        Endless = false;
	}

    public void Loading()
    {
        LoadingPanel.SetActive(true);
    }

    public void PlayEndless()
    {
        Endless = true;
        Loading();
        Invoke("LoadScene", 2);
    }

    public void SelectCar(int Pid)
    {
        PlayerPrefs.SetInt("CarToUse", Pid);
    }

    // GroundController reads GameMode 1 to 3.
    public void SelectMode(int Pid)
    {
        PlayerPrefs.SetInt("GameMode", Pid);
    }

    void LoadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
