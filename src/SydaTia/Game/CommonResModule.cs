/*
 * Module that on awake registers the default button sound from TDConstTable with the shared
 * ResHolder and then loads it synchronously.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        protected override void OnComAwake ()
        {
            HolderCommondAudio ();
            TSingleton<ResHolder>.S.loader.LoadSync ();
        }

        private void HolderCommondAudio ()
        {
            TSingleton<ResHolder>.S.AddRes (TDConstTable.QueryString (ConstType.SOUND_DEFAULT_BUTTON, ""));
        }
    }
}
