/*
 * Base view for tutorial pages: subclasses override the empty text, layout, arrow and mask hooks,
 * while this class plays the Appear and Disappear animations and builds the mask's scene path.
 * Animations go through a TutorialAnimatorHandler found on this object or a parent in Awake. Start
 * subscribes to its finished events and OnDestroy unsubscribes. Each Start...Animation coroutine
 * sets IsAnimating, plays the state and yields every frame until a finished event clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Zentenex.Architecture.MVVM;

using Assets.Scripts.Extensions;

using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    public class TutorialView : View<ModelView>
    {
        public enum ContentPosition
        {
            Middle,
            MiddleTop,
            Top,
            Bottom
        }

        public enum ArrowDirection
        {
            FromTopToBottom,
            FromBottomToTop,
            FromLeftToRight,
            FromRightToLeft
        }

        // Page with mask
        [SerializeField]
        private string _maskPath;

        /// <summary>
        /// Found in Awake and used by both animation coroutines, so it must exist on this object or
        /// a parent before Start subscribes to it.
        /// </summary>
        protected TutorialAnimatorHandler _animatorHandler;

        /// <summary>
        /// Walks from tr up to the root collecting names, then reverses them, so Mask under Page
        /// under Canvas gives "Canvas/Page/Mask".
        /// </summary>
        private string GetPath(Transform tr)
        {
            var list = new List<string>();
            for (; tr != null; tr = tr.parent)
                list.Add(tr.name);
            list.Reverse();
            return string.Join("/", list.ToArray());
        }

        public string MaskPath
        {
            get
            {
                // _maskPath is appended with no separator, so it needs its own leading slash to
                // name a child: view path Canvas/Page plus "/Mask" gives Canvas/Page/Mask.
                return GetPath(transform) + _maskPath;
            }
        }

        /// <summary>
        /// Set by both Start...Animation methods and cleared only by the handler's finished events.
        /// </summary>
        public bool IsAnimating { get; private set; }

        public override void Awake()
        {
            base.Awake();

            _animatorHandler = gameObject.GetComponentInParent<TutorialAnimatorHandler>();
        }

        public override void Start()
        {
            base.Start();

            _animatorHandler.AppearFinished += OnAppearFinished;
            _animatorHandler.DisappearFinished += OnDisappearFinished;
        }

        public void OnDestroy()
        {
            _animatorHandler.AppearFinished -= OnAppearFinished;
            _animatorHandler.DisappearFinished -= OnDisappearFinished;
        }

        public virtual void ChangeHeaderText(string text) { }
        public virtual void ChangeMainText(string text) { }
        public virtual void ChangeContentPosition(ContentPosition contentPosition) { }
        public virtual void ChangeArrowPosition(GameObject specifiedObject, TutorialView.ArrowDirection direction) { }
        public virtual void ChangeArrowVisibility(bool isActive) { }

        public virtual void ChangeButtonText(string text) { }
        public virtual void SetMaskPreclickAction(Func<IEnumerator> action) { }

        // Animation methods
        public IEnumerator StartAppearAnimation()
        {
            IsAnimating = true;
            var animator = _animatorHandler.Animator;

            if (!animator.IsDestroy())
            {
                animator.Play("Appear");
            }

            // The wait ends only when a finished event clears IsAnimating, whether or not the
            // animator was played above.
            while (IsAnimating)
            {
                yield return null;
            }
        }

        public IEnumerator StartDisappearAnimation()
        {
            IsAnimating = true;
            var animator = _animatorHandler.Animator;

            if (!animator.IsDestroy())
            {
                animator.Play("Disappear");
            }

            while (IsAnimating)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Both finished events clear the same flag, so a pending wait ends on whichever event
        /// arrives first.
        /// </summary>
        private void OnAppearFinished()
        {
            IsAnimating = false;
        }

        private void OnDisappearFinished()
        {
            IsAnimating = false;
        }
    }
}
