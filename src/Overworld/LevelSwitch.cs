/*
 * Loads the named scene, then adds hourChange to the shared game clock's hour count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Overworld
{
    public static class LevelSwitch
    {
        public static void GoToLevel(string sceneName, int hourChange)
        {
            SceneManager.LoadScene(sceneName);
            GameTime.GameTimeHandler.CurrentDateTime.Hours += hourChange;
        }
    }
}
