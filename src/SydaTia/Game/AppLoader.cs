/*
 * Accesses the ApplicationMgr singleton on Awake and logs its type name, then destroys its own
 * GameObject on Start.
 */
using UnityEngine;

using Ixberex;
using UnityEngine.SceneManagement;

namespace SydaTia.Game
{
    public class AppLoader : MonoBehaviour
    {
        void Awake()
        {
            Log.i("Init[{0}]", TMonoSingleton<ApplicationMgr>.S.GetType().Name);
        }

        void Start()
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
