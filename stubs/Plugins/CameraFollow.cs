// Stand-in for StixGames' grass shader CameraFollow (a renderer part, plain): the grass camera keeps
// itself above the transform it follows.
using UnityEngine;

namespace StixGames.GrassShader
{
    public class CameraFollow : MonoBehaviour
    {
        public Transform follow;

        void LateUpdate()
        {
            if (follow != null)
            {
                transform.position = new Vector3(follow.position.x, transform.position.y, follow.position.z);
            }
        }
    }
}
