/*
 * Shows one tab panel at a time and moves a single enabled button into that tab's place in the
 * layout, copying the caption of the matching tab button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BookmarksController : MonoBehaviour
{
    public List<Button> disableBookmarksBtn;
    public List<Text> disableBookmarksText;
    public List<GameObject> panels;

    public Transform enabledButton;
    public Text enabledButtonText;
    /// <summary>
    /// Loop bound for EnableTab, so panels and disableBookmarksText need at least this many entries
    /// or indexing them throws.
    /// </summary>
    public int numberOfTabs = 7;

    private int currentTabId;

    private void Awake()
    {
        // currentTabId starts at zero, so the first tab is shown on wake.
        EnableTab(currentTabId);


    }

    public void SetBookmark(int panelIndex)
    {
        currentTabId = panelIndex;
        EnableTab(currentTabId);
    }


    /// <summary>
    /// The parameter hides the field of the same name; only the argument is read here.
    /// </summary>
    private void EnableTab(int currentTabId)
    {
        // switch button first - sets text 
        // corresponding panel enables

        for (int i = 0; i < numberOfTabs; i++)
        {
            // An index outside 0 to numberOfTabs - 1 matches no tab, so every panel is hidden and
            // the caption and button position stay as they were.
            if (i == currentTabId)
            {
                panels[i].SetActive(true);

                // change text
                enabledButtonText.text = disableBookmarksText[i].text;
                // Placing the button at sibling index i puts it where tab i sits among its
                // siblings, for example third for tab 2.
                enabledButton.SetSiblingIndex(i);
            }
            else
            {
                panels[i].SetActive(false);
            }

        }
    }
}
