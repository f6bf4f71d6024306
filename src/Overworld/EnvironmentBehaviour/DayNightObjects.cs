/*
 * On Awake, enables either the day group or the night group based on the current game time. The
 * choice is not revisited while this object lives.
 */
using UnityEngine;
using GameTime;

namespace Overworld.EnvironmentBehaviour
{
    public class DayNightObjects : MonoBehaviour
    {
        [SerializeField] GameObject DayParent;
        [SerializeField] GameObject NightParent;
        private void Awake()
        {
            if(GameTimeHandler.CurrentDateTime.Daytime)
            {
                DayParent.SetActive(true);
                NightParent.SetActive(false);
            }
            else
            {
                DayParent.SetActive(false);
                NightParent.SetActive(true);
            }
        }

    }
}
