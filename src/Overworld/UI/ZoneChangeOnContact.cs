/*
 * Switches scene and advances time when a colliding rigidbody is tagged Player.
 */
using UnityEngine;

namespace Overworld.UI
{
    public class ZoneChangeOnContact : MonoBehaviour
    {
        [SerializeField] string scene;
        [SerializeField] int hourChange;

        private void OnCollisionEnter(Collision col)
        {
            if(col.rigidbody.tag == "Player")
            {
                LevelSwitch.GoToLevel(scene, hourChange);
            }
        }
    }
}
