/*
 * Plain MonoBehaviour component holding one private boolean, m_IsGame, which starts false.
 */
using UnityEngine;
using Ixberex;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;
using UnityEngine.SceneManagement;

namespace SydaTia.Game
{
	public class GameplayRoot : MonoBehaviour
	{
		private bool m_IsGame = false;
    }
}
