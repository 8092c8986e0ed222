/*
 * Groups small UI building blocks: a list view that grows a pool of clones from one template and
 * afterwards only switches them on or off, a sprite-sequence player driven by Update, a Button
 * subclass that plays one shared click sound through AudioMgr, and a path-based lookup of nodes
 * under UIMgr's panel root. The classes do not call one another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Shows count cells copied from m_CellPrefab, each filled by the cell renderer.
    /// </summary>
    public class USimpleListView : MonoBehaviour
    {
        [SerializeField] private GameObject m_CellPrefab;

        private Action<Transform, int> m_CellRenderer;
        private List<Transform> m_Cells = new List<Transform>();

        public void SetCellRenderer(Action<Transform, int> cellRenderer)
        {
            m_CellRenderer = cellRenderer;
        }

        public void SetDataCount(int count)
        {
            // Clones copy the template's inactive state, so the template never shows and each
            // clone appears only through the SetActive call below.
            m_CellPrefab.SetActive(false);
            // Runs to the larger of count and the number of cells, so extra cells are hidden, not
            // destroyed: with 5 cells and count 3, cells 3 and 4 go inactive; with count 7, cells
            // 5 and 6 are created.
            for (int i = 0; i < count || i < m_Cells.Count; i++)
            {
                if (i == m_Cells.Count)
                {
                    GameObject cell = Instantiate(m_CellPrefab, m_CellPrefab.transform.parent);
                    cell.name = m_CellPrefab.name + i;
                    m_Cells.Add(cell.transform);
                }
                m_Cells[i].gameObject.SetActive(i < count);
                // If no renderer has been set, the shown cells keep whatever content they already
                // had.
                if (i < count && m_CellRenderer != null)
                {
                    m_CellRenderer(m_Cells[i], i);
                }
            }
        }
    }

    public class NetImageView : MonoBehaviour
    {
        public string imageUrl { get; set; }
    }

    public class ImageFrameAnim : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_Sprites;
        [SerializeField] private float m_FrameTime = 0.1f;

        private Image m_Image;
        private bool m_IsPlaying;
        private float m_Time;

        public void Play(bool loop)
        {
            m_Image = GetComponent<Image>();
            m_Time = 0;
            m_IsPlaying = m_Image != null && m_Sprites.Length > 0;
        }

        private void Update()
        {
            if (!m_IsPlaying)
            {
                return;
            }
            m_Time += Time.deltaTime;
            int frame = (int)(m_Time / m_FrameTime);
            // Past the last sprite the animation stops and holds that sprite. For example, 3
            // sprites at 0.1 s reach frame 3 at 0.3 s, which is clamped to the third sprite.
            if (frame >= m_Sprites.Length)
            {
                m_IsPlaying = false;
                frame = m_Sprites.Length - 1;
            }
            m_Image.sprite = m_Sprites[frame];
        }
    }

    public class SoundButton : Button
    {
        public static string defaultClickSound;

        private void Awake()
        {
            onClick.AddListener(PlayClickSound);
        }

        private void PlayClickSound()
        {
            if (!string.IsNullOrEmpty(defaultClickSound))
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(defaultClickSound);
            }
        }
    }

    /// <summary>
    /// Base of the objects that WorldUIPanel places in its world-space layer.
    /// </summary>
    public class WorldUIBindPos : MonoBehaviour
    {
    }

    public interface IUINodeFinder
    {
        Transform FindNode(bool activeOnly);
    }

    /// <summary>
    /// Finds a node by its path under the panel root, e.g. "MainPanel/BtnSign".
    /// </summary>
    public class UINodePathFinder : IUINodeFinder
    {
        private string m_Path;

        public UINodePathFinder(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// Returns null when the path is missing, or when activeOnly is set and the node or any of
        /// its parents is inactive.
        /// </summary>
        public Transform FindNode(bool activeOnly)
        {
            Transform node = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.Find(m_Path);
            if (node == null || (activeOnly && !node.gameObject.activeInHierarchy))
            {
                return null;
            }
            return node;
        }
    }
}
