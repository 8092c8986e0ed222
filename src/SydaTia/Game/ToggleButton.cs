/*
 * Slides a bar to x = 25 when its toggle is on and to -25 when off, and passes each value change
 * to EventHandler.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ToggleButton : MonoBehaviour
    {
        [SerializeField] private Toggle m_Toggle;
        [SerializeField] private Transform m_Bar;
        public Toggle Toggle
        {
            get => m_Toggle;
            set => m_Toggle = value;
        }

        public event Action<bool> EventHandler;

        private void Awake()
        {
            // Awake snaps the bar to the starting state without animation.
            Vector3 pos = m_Bar.transform.localPosition;
            pos.x = Toggle.isOn ? 25 : -25;
            m_Bar.transform.localPosition = pos;
            m_Toggle.onValueChanged.AddListener((bool ison) =>
                {
                    // Every value change, including one set from code, animates over 0.15 seconds
                    // and raises EventHandler.
                    m_Bar.DOLocalMoveX(ison ? 25 : -25, 0.15f);
                    EventHandler?.Invoke(ison);
                }
            );
        }
    }
}
