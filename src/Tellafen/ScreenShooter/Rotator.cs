/*
 * Spins its transform every frame at Angles degrees per second, scaled by frame time.
 */
using UnityEngine;

namespace Tellafen.ScreenShooter
{
    public class Rotator : MonoBehaviour
    {
        public Vector3 Angles;

        protected void Update()
        {

            transform.Rotate(Angles * Time.deltaTime);

        }



    }
}
