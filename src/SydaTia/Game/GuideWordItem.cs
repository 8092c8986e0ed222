/*
 * A component that holds a confirm button and an OnShow method that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
    public class GuideWordItem : MonoBehaviour
    {
        public Button buttonOk;
        public void OnShow()
        {

        }
    }
}
