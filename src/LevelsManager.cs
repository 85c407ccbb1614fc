/*
 * Runs the level select screen. Each button's first child Text holds its level number, and a level
 * is unlocked when the saved LevelsCompleted is at least that number. The pages renumber the
 * buttons in tens. LevelSelection stores the chosen number in the static CurrentLevel, which
 * GameManager reads after the next scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelsManager : MonoBehaviour {

    public List<GameObject> Levels;
    int CurrentPage;

    bool IsNextPageOpen;

    public AudioSource Ads;
    public AudioClip ButtonClick;

    public static int CurrentLevel;

    // Use this for initialization
    void Start () {
        CurrentPage = 0;
        // A fresh save starts at 1, so level 1 is open from the first run.
        if (!PlayerPrefs.HasKey("LevelsCompleted"))
        {
            PlayerPrefs.SetInt("LevelsCompleted", 1);

        }
        for (int i=0;i<Levels.Count;i++)
        {
            // A locked button is made non-interactable and its number label is hidden.
            if (PlayerPrefs.GetInt("LevelsCompleted") >= int.Parse(Levels[i].transform.GetChild(0).GetComponent<Text>().text))
            {
                Levels[i].GetComponent<Button>().interactable = true;
                Levels[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Levels[i].GetComponent<Button>().interactable = false;
                Levels[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
		// The next page opens only once the last button on this page is unlocked. The label is
		// parsed every frame, so a non-numeric label would throw.
		if(PlayerPrefs.GetInt("LevelsCompleted")>=int.Parse(Levels[Levels.Count-1].transform.GetChild(0).GetComponent<Text>().text))
        {
            IsNextPageOpen = true;
        }
        else
        {
            IsNextPageOpen = false;
        }
	}

    public void NextPage()
    {
        Ads.PlayOneShot(ButtonClick);
        if (IsNextPageOpen)
        {
            CurrentPage++;
            for (int i = 0; i < Levels.Count; i++)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") >= int.Parse(Levels[i].transform.GetChild(0).GetComponent<Text>().text))
                {
                    // Example: on page 1, button 0 gets 11 and button 9 gets 20.
                    Levels[i].transform.GetChild(0).GetComponent<Text>().text = (i + CurrentPage * 10 + 1).ToString();
                }
            }
        }
        // Unlock states are refreshed even when the page did not change.
        for (int i = 0; i < Levels.Count; i++)
        {
            if (PlayerPrefs.GetInt("LevelsCompleted") >= int.Parse(Levels[i].transform.GetChild(0).GetComponent<Text>().text))
            {
                Levels[i].GetComponent<Button>().interactable = true;
                Levels[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Levels[i].GetComponent<Button>().interactable = false;
                Levels[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    public void PrevPage()
    {
        Ads.PlayOneShot(ButtonClick);
        if (CurrentPage > 0)
        {
            CurrentPage--;
            for (int i = 0; i < Levels.Count; i++)
            {
                // Every button is renumbered here; for example, page 0 gives 1 to 10.
                Levels[i].transform.GetChild(0).GetComponent<Text>().text = (i + CurrentPage * 10 + 1).ToString();
            }
            for (int i = 0; i < Levels.Count; i++)
            {
                if (PlayerPrefs.GetInt("LevelsCompleted") >= int.Parse(Levels[i].transform.GetChild(0).GetComponent<Text>().text))
                {
                    Levels[i].GetComponent<Button>().interactable = true;
                    Levels[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    Levels[i].GetComponent<Button>().interactable = false;
                    Levels[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

    }
    public void LevelSelection(int Pid)
    {
        Ads.PlayOneShot(ButtonClick);
        MainMenuManager.Instance.Loading();
        // The number is read from the button's label rather than taken from Pid, so it follows the
        // page renumbering.
        CurrentLevel = int.Parse(Levels[Pid].transform.GetChild(0).GetComponent<Text>().text);
        // LoadScene opens the next scene in build order two seconds after MainMenuManager.Loading
        // is called. The delay runs in scaled time.
        Invoke("LoadScene",2);
    }
    void LoadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
