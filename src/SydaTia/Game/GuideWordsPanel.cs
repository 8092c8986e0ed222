/*
 * A tutorial overlay laid out from positional open arguments. args[1] is a language key for the
 * bubble text, args[2] a node to place the bubble on, args[3] a '|'-separated offset, args[4] the
 * hand's start node and args[5] its end node. args[0] is not read. Each index is used only when
 * the array reaches it, so later arguments need the earlier slots filled.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TaurusXAdSdk.Api;
using TaurusXAdSdk;
namespace SydaTia.Game
{
    public class GuideWordsPanel : AbstractAnimPanel
    {
        [SerializeField] private GameObject m_ObjGuide;
        [SerializeField] private Image m_ImgGuideHand;
       
        protected override void OnUIInit()
        {
            base.OnUIInit();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // Both parts are hidden first so that opening with fewer arguments does not keep a
            // bubble or hand from an earlier call.
            m_ObjGuide.gameObject.SetActive(false);
            m_ImgGuideHand.gameObject.SetActive(false);

            if (args != null && args.Length != 0)
            {
                if (args.Length > 1)
                {
                    m_ObjGuide.gameObject.SetActive(true);
                    m_ObjGuide.GetComponentInChildren<Text>().text = TDLanguageTable.Get(args[1].ToString());
                }
                if (args.Length > 2)
                {
                    var tf = (args[2] as IUINodeFinder).FindNode(false) as RectTransform;
                    m_ObjGuide.transform.position = tf.position;
                }
                if (args.Length > 3)
                {
                    // The offset is added to the local position after the bubble has been placed
                    // on the args[2] node.
                    m_ObjGuide.transform.localPosition += Helper.String2Vector3(args[3].ToString(),'|');
                }
                if (args.Length > 4)
                {
                    m_ImgGuideHand.gameObject.SetActive(true);
                    var tf = (args[4] as IUINodeFinder).FindNode(false) as RectTransform;
                    m_ImgGuideHand.transform.position = tf.position;
                    if (args.Length > 5)
                    {
                        var tfEnd = (args[5] as IUINodeFinder).FindNode(false) as RectTransform;
                        // The hand slides to the end node in 1 s linearly, then jumps back and
                        // repeats forever.
                        m_ImgGuideHand.transform.DOMove(tfEnd.position, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

                    }
                }
            }


        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // The panel closes itself once its hide animation finishes.
            CloseSelfPanel();
        }


    }
}
