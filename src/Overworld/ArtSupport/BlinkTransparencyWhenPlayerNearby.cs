/*
 * Makes an object's renderer pulse in alpha between min and max while the player is within
 * distance, and holds it at awayAmount otherwise.
 */
using UnityEngine;
using Overworld.TopDownCharacterControls;

namespace Overworld.ArtSupport {
    public class BlinkTransparencyWhenPlayerNearby : MonoBehaviour
    {
        [SerializeField] float speed = 1;
        [SerializeField] float min;
        [SerializeField] float max;
        [SerializeField] float awayAmount;
        [SerializeField] float distance;
        float timer = 0; 
        float psuedoMax 
        { 
            get => max - min; 
        }
        void Update()
        {
            Color materialColor = GetComponentInChildren<Renderer>().material.color;
            // Squared lengths are compared so that no square root is needed.
            if ((PlayerController.Instance.transform.position - transform.position).sqrMagnitude > distance*distance)
            {
                GetComponentInChildren<Renderer>().material.color = new Color(materialColor.r, materialColor.g, materialColor.b, awayAmount);
            }
            else
            {
                // The timer keeps its value while the player is away, so blinking resumes where it
                // stopped.
                timer += speed * Time.deltaTime;
                // Triangle wave whose period is twice the range. With min 0.2 and max 0.8 the
                // range is 0.6: timer 0.3 gives 0.5 while rising, and timer 0.9 gives 0.2+0.6-0.3
                // = 0.5 while falling.
                if (timer % (2 * psuedoMax) > psuedoMax)
                {
                    GetComponentInChildren<Renderer>().material.color = new Color(materialColor.r, materialColor.g, materialColor.b, min + psuedoMax - timer % psuedoMax);
                }
                else
                {
                    GetComponentInChildren<Renderer>().material.color = new Color(materialColor.r, materialColor.g, materialColor.b, min + timer % psuedoMax);
                }
            }
        }
    }

}
