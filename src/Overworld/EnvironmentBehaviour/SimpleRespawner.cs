/*
 * Spawns a prefab as a child at this position, and spawns it again each time respawnTime seconds
 * have accumulated.
 */
using UnityEngine;
using Overworld.TopDownCharacterControls;
namespace Overworld.EnvironmentBehaviour {
    public class SimpleRespawner : MonoBehaviour
    {
        [SerializeField] GameObject prefab;
        [SerializeField] float respawnTime;
        [SerializeField] bool waitTillDestroyed;
        [SerializeField] bool spawnOnAwake;
        GameObject instance;
        float timer;

        void Awake()
        {
            if(spawnOnAwake)
                Spawn();
        }

        // Update is called once per frame
        void Update()
        {
            // With waitTillDestroyed, the timer is frozen while the instance lives, since a
            // destroyed object compares equal to null. Without it, a new copy appears every
            // respawnTime seconds and earlier copies are not removed here.
            if(!waitTillDestroyed || instance == null)
            {
                timer += Time.deltaTime;
            }
            if (timer >= respawnTime)
            {
                Spawn();
            }

        }

        private void Spawn()
        {
            instance = Instantiate(prefab, this.transform.position, this.transform.rotation);
            instance.transform.parent = this.transform;
            timer = 0;
        }
    }
}
