/*
 * Singleton menu screen that plays its splash animation once on Awake. On every enable it spawns a
 * new menu spider and logs a main-menu screen view, and it forwards sound toggles to SoundManager.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour
{
    public static MenuUI instance;
    public GameObject spiderMenu_prefab;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        GetComponent<Animator>().SetTrigger("ShowSplash");
    }

    void OnEnable()
    {
        Instantiate(spiderMenu_prefab);
        EventsController.instance.LogEvent("screen_view", Parameter.ScreenName, "main_menu");
    }

    public void ChangeMusicState()
    {
        SoundManager.instance.ChangeMusicState();
    }

    public void ChangeSfxState()
    {
        SoundManager.instance.ChangeSfxState();
    }
}
