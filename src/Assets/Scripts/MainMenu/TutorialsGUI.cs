/*
 * Shows and hides the tutorial panel by toggling its object, through a static instance claimed by
 * the first Awake.
 */
using UnityEngine;

public class TutorialsGUI : MonoBehaviour
{
    public static TutorialsGUI instance;
    public GameObject tutorialPanel;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void OpenTutorials()
    {
        tutorialPanel.SetActive(true);
    }

    public void CloseTutorial()
    {
        tutorialPanel.SetActive(false);
    }
}
