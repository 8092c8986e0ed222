/*
 * An empty panel type that takes all its behaviour from AbstractAnimPanel.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class TopPanel : AbstractAnimPanel
	{
	}
}
