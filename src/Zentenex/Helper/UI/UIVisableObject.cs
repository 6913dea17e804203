/*
 * Tests whether a RectTransform's rectangle overlaps a reference area, either a canvas or a given
 * content rect. Init records the reference's world corners once and stores the target.
 * CurretVisable reads the target's corners on every call, compares them with that snapshot and
 * caches the answer. If the reference later moves or resizes, the snapshot stays as it was until
 * Init runs again.
 */
using System;
using UnityEngine;

namespace Zentenex.Helper.UI
{
    [Serializable]
    public class UIVisableObject
    {
        [SerializeField] private bool m_lastVisable = false;

        private RectTransform _selecTransform;


        /// <summary>
        /// Set only by the constructors; if Init failed there, CurretVisable always returns false.
        /// </summary>
        private readonly bool _isInit;

        /// <summary>
        /// Corners in GetWorldCorners order: bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        [SerializeField] private readonly Vector3[] m_cornerTr = new Vector3[4];
        [SerializeField] private readonly Vector3[] m_cornerCanvas = new Vector3[4];

        public UIVisableObject(GameObject go, Canvas selectCanvas = null)
        {
            _isInit = Init(go.transform as RectTransform, selectCanvas);
        }

        public UIVisableObject(RectTransform tr, Canvas selectCanvas = null)
        {
            _isInit = Init(tr, selectCanvas);
        }

        public UIVisableObject(RectTransform tr, RectTransform parentContent)
        {
            _isInit = Init(tr, parentContent);
        }

        public bool isLastVisable => m_lastVisable;

        public bool Init(RectTransform tr, Canvas selectCanvas = null)
        {
            if(selectCanvas == null)
            {
                selectCanvas = tr.GetComponentInParent<Canvas>();
                if(selectCanvas == null)
                {
                    return false;
                }
            }

            _selecTransform = tr.transform as RectTransform;
            (selectCanvas.transform as RectTransform).GetWorldCorners(m_cornerCanvas);
            return true;
        }

        public bool Init(RectTransform tr, RectTransform parentContent)
        {
            if(parentContent == null)
            {
                // GetComponentInParent checks tr's own object first, so this yields tr's own rect.
                parentContent = tr.GetComponentInParent<RectTransform>();
                if(parentContent == null)
                {
                    return false;
                }
            }

            _selecTransform = tr.transform as RectTransform;
            parentContent.GetWorldCorners(m_cornerCanvas);
            return true;
        }

        public bool CurretVisable
        {
            get
            {
                if(_isInit == false)
                {
                    return false;
                }

                _selecTransform.GetWorldCorners(m_cornerTr);
                // Overlap on both axes: target bottom below the reference top, target top above
                // the reference bottom, target right past the reference left, target left before
                // the reference right. Example: a target at y 100..200 against a reference at y
                // 0..150 overlaps vertically.
                m_lastVisable = m_cornerTr[0].y < m_cornerCanvas[1].y
                                && m_cornerTr[1].y > m_cornerCanvas[0].y
                                && m_cornerTr[2].x > m_cornerCanvas[1].x
                                && m_cornerTr[1].x < m_cornerCanvas[2].x;
                return m_lastVisable;
            }
        }
    }
}
