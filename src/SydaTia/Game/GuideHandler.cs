/*
 * Shows and hides a guide pointer: hand, point and line start hidden, Show reveals them and loops
 * the hand downward, and Hide stops the tween and puts the hand back.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideHandler : WorldUIBindPos
    {
        [SerializeField] private ImageFrameAnim m_Hand;
        [SerializeField] private Image m_HandImg;
        [SerializeField] private Image m_Point;
        [SerializeField] private Image m_Line;

        private Vector3 m_InitPos;

        private void Awake()
        {
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        public void Show()
        {
            m_Hand.gameObject.SetActive(true);
            // Captured before the tween starts so Hide can restore it; calling Show again while
            // the tween runs would store a moved position.
            m_InitPos = m_Hand.transform.localPosition;
            m_Hand.Play(false);
            m_Point.gameObject.SetActive(true);
            m_Line.gameObject.SetActive(true);
            // Moves to local y -200 over one second, and Restart jumps back to the start on each
            // of the endless loops.
            m_Hand.transform.DOLocalMoveY(-200, 1f).SetLoops(-1, LoopType.Restart);
        }

        public void Hide()
        {
            // The tween is killed first, or it would keep overwriting the restored position.
            m_Hand.transform.DOKill();
            m_Hand.transform.localPosition = m_InitPos;
            m_Hand.gameObject.SetActive(false);
            m_Point.gameObject.SetActive(false);
            m_Line.gameObject.SetActive(false);
        }

        void OnHandClick(bool rev)
        {
        }
    }
}
