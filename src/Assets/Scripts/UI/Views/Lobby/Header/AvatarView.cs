/*
 * Displays an avatar sprite with an optional hat, loading it by URL from a default cache or an
 * asynchronous texture cache and showing a placeholder meanwhile. AvatarSprite holds the last real
 * avatar while the Avatar property writes straight to the image, which lets a disconnected icon be
 * shown temporarily and then restored. A pending load is cancelled before a new load, on Clear and
 * on destroy, so a late texture cannot overwrite a newer avatar. It also forwards the
 * GetNewActions notification as a C# event.
 */
using System;
using Assets.Scripts.Extensions;
using Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Zentenex.Architecture.Interfaces;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using UI.Extensions.UIAnimateEffects.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Header
{
    public class AvatarView : MonoBehaviour, INotify
    {
        public static class AvatarSizes
        {
            public const string Normal = "256x256";
            public const string Small = "128x128";
        }

        public enum AvatarViewEvents
        {
            GetNewActions
        }
        
        public Transform MessagePivot;
        
        [SerializeField] private Transform _prizeSlot;
        [SerializeField] private Transform _statusIconSlot;

        [SerializeField,
         HideInInspector] private Image _avatarImage;

        [SerializeField,
         HideInInspector] private Sprite _disconnected;

        [SerializeField] private HatComponent _hatComponent;
        
        protected Sprite AvatarSprite;
        /// <summary>
        /// Loaded lazily per instance from avatar_data and then kept in the serialized field.
        /// </summary>
        private Sprite DisconnectedIcon
        {
            get 
            {
                if(_disconnected == null)
                    _disconnected = (Sprite) ResourcesSystem.GetObject(new ElementCategory("avatar_data", "disconnected_avatar"));
                return _disconnected;
            }
        }

        private AvatarsCache.LoadTextureTask _taskLoadTexture;
        private static Sprite _nullAvatar;
        /// <summary>
        /// Static, so one placeholder sprite is loaded once and shared by every AvatarView.
        /// </summary>
        protected static Sprite NullAvatar
        {
            get
            {
                return _nullAvatar ?? (_nullAvatar = (Sprite)ResourcesSystem.GetObject(new ElementCategory("TableSprites", "NullAvatar")));
            }
        }

        protected Sprite Avatar
        {
            get { return _avatarImage == null ? null : _avatarImage.sprite; }
            set { if(_avatarImage != null) _avatarImage.sprite = value; }
        }
        public Color AvatarIconColor
        {
            get { return _avatarImage.color; }
            set{ if(_avatarImage != null) _avatarImage.color = value;}
        }

        private HatModel _hatModel;
        public bool IsEmpty { get; private set; }

        public virtual Vector3 Size
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }
        
        public event Action GetNewActionsEvent;
        
        public virtual void Awake()
        {
            UpdateCache();
            IsEmpty = true;
        }

        public virtual void Start()
        {
            // Reapplies the remembered sprite if the image shows something else, for example one
            // set while _avatarImage was still null, when the Avatar setter drops the value.
            if(Avatar != AvatarSprite)
                SetAvatar(AvatarSprite);
        }

        void OnEnable()
        {
            UpdateCache();
        }
        
        private void OnDestroy()
        {
            CancelLoad();
        }

        public Vector3 PrizeSlot
        {
            get { return _prizeSlot == null ? Vector3.zero : _prizeSlot.position; }
        }

        public void SetDisconnectedStub()
        {
            Avatar = DisconnectedIcon;
            AvatarIconColor = Color.white;
        }

        public void RestoreAvatar()
        {
            Avatar = AvatarSprite ?? NullAvatar;
            AvatarIconColor = Color.white;
        }

        protected virtual void UpdateCache()
        {
            if(_avatarImage == null)
                _avatarImage = transform.FindChildDeep("AvatarIcon").GetComponent<Image>();
            
            // Fills only an empty image, using the remembered avatar or the placeholder; an
            // assigned sprite is left alone.
            if (_avatarImage != null && !_avatarImage.sprite)
            {
                _avatarImage.sprite = GetCurrentAvatar();
            }
        }

        #region Notify Functionality

        public void NotifyAll()
        {}

        /// <summary>
        /// The type defaults to the command's own enum type; commands of any other enum type are
        /// ignored.
        /// </summary>
        public void Notify(Enum notifyCommand, Type type = null)
        {
            if (type == null)
                type = notifyCommand.GetType();

            if (type == typeof (AvatarViewEvents))
            {
                switch ((AvatarViewEvents) notifyCommand)
                {
                    case AvatarViewEvents.GetNewActions:
                        if(GetNewActionsEvent != null)
                            GetNewActionsEvent();
                        break;
                }
            }
        }
        #endregion

        public void LoadAvatar(string url)
        {
            // Cancelling first detaches any earlier load so its texture cannot arrive after this
            // one and replace it.
            CancelLoad();

            if(string.IsNullOrEmpty(url))
            {
                SetAvatar(null);
                return;
            }

            Sprite avatar = DefaultAvatarsCache.Instance.GetAvatar(url);
            if (avatar != null)
            {
                SetAvatar(avatar);
                return;
            }
            
            _taskLoadTexture = AvatarsCache.Load(url);
            if (_taskLoadTexture.IsTextureLoaded)
            {
                SetAvatar(_taskLoadTexture.Sprite);
                // No listener was added, so there is nothing for CancelLoad to cancel.
                _taskLoadTexture = null;
            }
            else
            {
                SetAvatar(NullAvatar);
                // The placeholder stays until the task calls SetAvatar with the loaded sprite;
                // CancelLoad passes this same delegate to Cancel.
                _taskLoadTexture.AddListener(SetAvatar);
            }
        }

        public void CancelLoad()
        {
            if(_taskLoadTexture != null)
            {
                _taskLoadTexture.Cancel(SetAvatar);
                _taskLoadTexture = null;
            }
        }

        public virtual void SetAvatar(Sprite avatar)
        {
            if (this.IsDestroy())
                return;

            if (avatar == null)
                avatar = NullAvatar;

            // The disconnected icon never replaces AvatarSprite, so RestoreAvatar after
            // SetDisconnectedStub returns to the real avatar, or to the placeholder if none was
            // set.
            if (avatar != DisconnectedIcon)
                AvatarSprite = avatar;

            Avatar = avatar;
        }
        
        public void SetHat(string hatId)
        {
            if (_hatComponent != null)
            {
                _hatComponent.SetHat(hatId);
            }
            else if (string.IsNullOrEmpty(hatId) == false)
            {
                SyrinoLogger.LogError("Hat component is null!", gameObject);
            }
        }

        public Sprite GetCurrentAvatar()
        {
            return AvatarSprite ?? NullAvatar;
        }

        public virtual void Clear()
        {
            if (this.IsDestroy())
                return;

            // SetAvatar(null) resets AvatarSprite to the placeholder, so GetCurrentAvatar and
            // RestoreAvatar also return the placeholder afterwards.
            CancelLoad();

            SetAvatar(null);
            
            if (_hatComponent != null)
            {
                _hatComponent.SetHat(null);
            }
        }
    }
}
