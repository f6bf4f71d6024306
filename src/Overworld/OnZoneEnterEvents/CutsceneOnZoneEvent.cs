/*
 * Zone event that plays a cutscene and completes only when the dialog ends. Finish is handed to
 * the dialog UI and runs the base event at that point.
 */
using UnityEngine;
using Dialog;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/CutsceneOnZoneEvent")]
    public class CutsceneOnZoneEvent : ZoneEvent
    {
        [SerializeField] Cutscene cutscene;
        [SerializeField] GameObject cutscenePrefab;
        GameObject instance;
        System.Action OnFinishedCallback;
        public override void Run(System.Action OnFinishedCallback)
        {
            this.OnFinishedCallback = OnFinishedCallback;
            instance = Instantiate(cutscenePrefab);
            // Instantiate copies the cutscene asset, so the dialog works on a copy. Only one
            // pending callback is held; running again before Finish replaces it.
            instance.GetComponent<DialogUI>().SetUI(Instantiate(cutscene).DialogScreens, Finish);
        }

        private void Finish()
        {
            base.Run(OnFinishedCallback);
        }
    }
}
