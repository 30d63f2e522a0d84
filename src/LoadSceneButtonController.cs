/*
 * Shows a fullscreen ad, blocks the calling thread for 500 ms, loads the chosen scene by its enum
 * name, then may set a shared menu state.
 */
using System.Threading;
using UnityEngine;

public class LoadSceneButtonController : MonoBehaviour {
    public Constants.Scenes SceneToLoad;
    public Constants.MenuState MenuState;

    public void Click () {
        AdsManager.ShowFullscreenAd();
        Thread.Sleep(500);
        Application.LoadLevel(SceneToLoad.ToString());
        // Default leaves MApplication.MenuState as it was.
        if (MenuState != Constants.MenuState.Default) {
            MApplication.MenuState = MenuState;
        }
    }
}
