/*
 * Enumerates three choices named after Unity's update, fixedUpdate and lateUpdate loops.
 */
using UnityEngine;

namespace BrateLor
{
    namespace ParticleTwister
    {

        public enum UpdateCallback
        {

            update,
            fixedUpdate,
            lateUpdate

        }


    }

}
