/*
 * Fills one profile card in a scroll list: ids with copy buttons, version, nickname, statistics,
 * avatar and hat. It also has editing controls that appear only in the Lobby scene. SetData fills
 * the card from the given ProfileUserInfo and PlayerDataStorage, and on its first call builds six
 * default-avatar toggles. A new avatar comes from the gallery, a file browser or a default toggle.
 * Gallery and file images go through a static coroutine that stores the sprite in
 * PlayerDataStorage and LobbyManager, then calls OnAvatarUpdated on the next frame. Start and
 * OnDestroy subscribe to and unsubscribe from the static StatisticsUpdated event.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Lobby.Profile;
using ImageGallery = Assets.Scripts.ImageGallery;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using UI.Extensions.UIAnimateEffects.Effects;
using UI.ProfileView.Holders;
using UI.ProfileView.View;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace UI.Views.Lobby.Profile.Holders
{
    public class ProfileUserHolder : ViewHolder
    {
        /// <summary>
        /// Static, so it is shared by every holder: a new upload from any instance stops the
        /// previous one.
        /// </summary>
        private static ITask _updateAvatarTask;

        [SerializeField]
        private Gallery _galleryPrefab;
        [SerializeField]
        private AvatarView _avatarView;
        [SerializeField]
        private RectTransform _changeAvatarButton;
        [SerializeField]
        private RectTransform _changeNameButton;
        [SerializeField]
        private TMPro.TextMeshProUGUI _nicknameText;
        [SerializeField]
        private float _maxTextSize;
        [SerializeField]
        private GridLayoutGroup _avatarsGrid;
        [SerializeField]
        private AvatarView _profileAvatarView;
        [SerializeField]
        private StatisticsView _statisticsView;
        [SerializeField]
        private ButtonClick _selectAvatarButton;
        [SerializeField]
        private GameObject _selectAvatarBox;
        [NonSerialized]
        private VisibleController _selectAvatarBoxVisibleController;

        private ProfileUserInfo _currentUser;

        [SerializeField]
        private TextMeshFieldWithCopyBtnViewHolder _referalIdPanel;
        [SerializeField]
        private TextMeshFieldWithCopyBtnViewHolder _idPanel;
        [SerializeField]
        private TMPro.TextMeshProUGUI _versionLabel;

        public void EditAvatarButtonClick()
        {
            // A fresh gallery is instantiated on each click, and its loaded image goes to
            // OnGalleryImageLoaded.
            var ggicGalObj = Instantiate(_galleryPrefab);
            var comp = ggicGalObj.GetComponent<Gallery>();
            comp.GalleryImageLoaded += OnGalleryImageLoaded;
            comp.OpenGallery();
        }

        public void SelectAvatarButtonClick()
        {
            // Rebuilt whenever the controller is missing or IsNull reports its target gone.
            if (_selectAvatarBoxVisibleController == null || _selectAvatarBoxVisibleController.IsNull)
            {
                _selectAvatarBoxVisibleController = VisibleController.Create(_selectAvatarBox, 0.4f, true, null);
                // The button is disabled when an animation starts and re-enabled only when a hide
                // completes, so it stays disabled while the box is shown.
                _selectAvatarBoxVisibleController.AddListener(BaseEffect.EventsType.OnBeginning, (effect) => { _selectAvatarButton.Interactable = false; });
                _selectAvatarBoxVisibleController.AddListener(BaseEffect.EventsType.OnCompleted,
                    (effect) =>
                    {
                        if (!((VisibleController)(object)effect).IsShow)
                            _selectAvatarButton.Interactable = true;
                    });
            }

            // Clicks are ignored while an animation is still running.
            if (!_selectAvatarBoxVisibleController.IsRun)
                _selectAvatarBoxVisibleController.Toogle();
        }


        public void EditNameButtonClick()
        {
            LobbyManager.Instance.ShowChangeNameActivity(true, null, OnChangeNameActivityClosed);
        }

        void SetNickname(string nickname)
        {
            // Returns early once IsDestroy() is true, so a late callback doesn't write to the
            // label.
            if (this.IsDestroy())
                return;

            _nicknameText.text = nickname;
        }

        void SelectImage()
        {
            ShowViewHandler.ShowContentDialog<FileBrowserView>("FileBrowserDialog", "MESSAGE_WARNING_HEADER", (contentDialog, go) => go.GetComponent<FileBrowserView>().FileSelected += OnFileSelected);
        }

        void OnFileSelected(string filePath)
        {
            NavigationController.Instance.Hide("FileBrowserDialog");
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            // If the file is missing, only the dialog is hidden.
            Texture2D texture = new Texture2D(2, 2);

            if (System.IO.File.Exists(filePath))
            {
                texture.LoadImage(System.IO.File.ReadAllBytes(filePath));
                texture = _galleryPrefab.CropToBox(texture);
                OnGalleryImageLoaded(this, new ImageGallery.GalleryImageLoadedEventArgs("file://" + filePath, texture));
            }
        }

        void OnGalleryImageLoaded(object sender, ImageGallery.GalleryImageLoadedEventArgs e)
        {
            var texture = e.LoadedImage;
            if (texture == null)
            {
                SyrinoLogger.LogError("ProfileUserHolder::OnGalleryImageLoadedError: LoadedImage is null");
                return;
            }

            if (_updateAvatarTask != null)
                _updateAvatarTask.Stop();
            _updateAvatarTask = new TaskCoroutine(() => OnGalleryImageLoadedCoroutine(texture, OnAvatarUpdated)).Start();
        }

        static System.Collections.IEnumerator OnGalleryImageLoadedCoroutine(Texture2D texture, System.Action onUpdate)
        {
            // Waits frame by frame until AuthManager is initialized and authorized and
            // LobbyManager is initialized.
            while (!AuthManager.IsInitialized || !AuthManager.Instance.IsAuthorized || !LobbyManager.IsInitialized)
                yield return null;

            // Equals(null) also catches a destroyed Unity texture, which compares equal to null.
            if (texture == null || texture.Equals(null))
            {
                SyrinoLogger.LogError("ProfileUserHolder::OnGalleryImageLoadedCoroutineError: texture is null");
                yield break;
            }

            Rect rec = new Rect(0, 0, texture.width, texture.height);
            // The sprite covers the whole texture, with its pivot at the bottom-left corner and 1
            // pixel per unit.
            Sprite sprite = Sprite.Create(texture, rec, new Vector2(0, 0), 1);
            PlayerDataStorage.AvatarImage = sprite;

            LobbyManager.Instance.SetupAvatar(sprite, true);

            // The callback is deferred to the next frame. Being static, the coroutine holds no
            // reference to the holder itself.
            if (onUpdate != null)
                Assets.Scripts.Dispatcher.DeferredInvoke(Assets.Scripts.Dispatcher.TypeDeferredInvoke.NextFrame, onUpdate);
        }

        void OnAvatarUpdated()
        {
            if (this.IsDestroy())
                return;

            _avatarView.SetAvatar(PlayerDataStorage.AvatarImage);
            // Relies on SetData having set _currentUser before an upload finishes.
            _currentUser.SetAvatar(PlayerDataStorage.AvatarImage);
        }

        private void OnStatisticsUpdated(object sender, UpdateStatisticsEventArgs e)
        {
            // Events that arrive before SetData are ignored.
            if (_currentUser != null)
            {
                _currentUser.SetStatistics(e.Statistics);
                _statisticsView.SetData(_currentUser);
            }
        }

        private void OnChangeNameActivityClosed(Dictionary<string, object> data)
        {
            // Acts only when the dialog returns a "NewName" entry: the name goes to LobbyManager
            // and the label updates at once.
            if (data.ContainsKey("NewName"))
            {
                string newName = data["NewName"].ToString();
                LobbyManager.Instance.ChangeName(newName);
                SetNickname(newName);
            }
        }

        public void OnDestroy()
        {
            // Unsubscribing from the static event stops a destroyed holder from being called.
            StatisticsUpdater.StatisticsUpdated -= OnStatisticsUpdated;

            if (_avatarView != null)
                _avatarView.CancelLoad();
        }

        void Start()
        {
            StatisticsUpdater.StatisticsUpdated += OnStatisticsUpdated;
        }

        public void SetData(ProfileUserInfo user, string idCopyHint, UnityAction onIdCopy)
        {
            // The referral code gets no copy callback; only the player id calls onIdCopy.
            _referalIdPanel.SetData(PlayerDataStorage.Referal.Code, idCopyHint, null);
            _idPanel.SetData(PlayerDataStorage.PlayerId, idCopyHint, onIdCopy);
            _versionLabel.text = ApplicationSetting.Version;

            // Cancels any pending avatar load first, since the holder may be refilled with a
            // different user.
            if (_avatarView != null)
                _avatarView.CancelLoad();

            _currentUser = user;
            // The card's statistics come from PlayerDataStorage.LastStatistics, whichever user is
            // passed.
            OnStatisticsUpdated(this, new UpdateStatisticsEventArgs(PlayerDataStorage.LastStatistics));

            SetNickname(user.PlayerName);

            // Name, avatar and select-avatar buttons are shown only in the Lobby scene.
            bool canEdit = SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby);
            _changeNameButton.gameObject.SetActive(canEdit);
            _changeAvatarButton.gameObject.SetActive(canEdit);
            _selectAvatarButton.gameObject.SetActive(canEdit);

            if (canEdit)
            {
                Toggle curToggle = null;

                //set default avatar list
                if (_avatarsGrid.transform.childCount == 0)
                {
                    // The grid is filled only while it is empty, so later SetData calls keep the
                    // existing toggles and their selection.
                    var toggleGroup = _avatarsGrid.GetComponent<ToggleGroup>();
                    for (int i = 0; i < 6; i++)
                    {
                        // The loop index is copied so each toggle's lambda captures its own
                        // number. The ids run "1" to "6": i = 0 gives "1".
                        int counter = i;
                        var avatarViewObject = Instantiate(_profileAvatarView.gameObject, _avatarsGrid.transform, false);
                        var avatarViewComponent = avatarViewObject.GetComponent<AvatarView>();
                        var sprite = DefaultAvatarsCache.Instance.GetAvatar((counter + 1).ToString());
                        Toggle toggle = avatarViewObject.GetComponent<Toggle>();
                        toggle.group = toggleGroup;

                        // A reference comparison finds the toggle whose sprite is the current
                        // avatar.
                        if (PlayerDataStorage.AvatarImage == sprite)
                            curToggle = toggle;

                        toggle.onValueChanged.AddListener(
                            (check) =>
                            {
                                if (check)
                                    OnDefaultAvatarClicked(counter + 1);
                            });

                        avatarViewComponent.SetAvatar(sprite);
                    }
                    // With no match, every toggle is turned off. Otherwise the match is switched
                    // on without firing onValueChanged, which would re-select the avatar, and the
                    // group is told so it turns the others off.
                    if (curToggle == null)
                    {
                        toggleGroup.SetAllTogglesOff(); 
                    }else{
                        curToggle.SetIsOnWithoutNotify(true);
                        toggleGroup.NotifyToggleOn(curToggle);
                    }
                }
            }

            if (_avatarView != null)
            {
                // A cached sprite is preferred; otherwise the avatar is loaded from AvatarUrl.
                var avatar = user.Avatar;

                if (avatar != null)
                {
                    _avatarView.SetAvatar(avatar);
                }
                else
                {
                    _avatarView.LoadAvatar(user.AvatarUrl);
                }

                // A missing "hat" entry leaves the default value. OnHatChanged below then replaces
                // the hat with PlayerDataStorage.SelectedHatId.
                user.SelectedItems.TryGetValue("hat", out var selectedHat);
                _avatarView.SetHat(selectedHat);
            }

            OnHatChanged();
        }

        private void OnDefaultAvatarClicked(int avatarNumber)
        {
            // The number is the same 1 to 6 used when building the toggles, turned into the cache
            // key.
            var sprite = DefaultAvatarsCache.Instance.GetAvatar(avatarNumber.ToString());
            _avatarView.SetAvatar(sprite);
            PlayerDataStorage.AvatarImage = sprite;
            _currentUser.SetAvatar(sprite);
            LobbyManager.Instance.SetupAvatar(sprite, false);

            // The chosen number is also sent as a string to MultiplayerController.
            MultiplayerController.Instance.DefaultAvatarSelected(avatarNumber.ToString());
        }

        void OnHatChanged()
        {
            if (_avatarView != null)
            {
                _avatarView.SetHat(PlayerDataStorage.SelectedHatId);
            }
        }

        public void SendTiket()
        {
            // Opens a fixed external link with Application.OpenURL.
            Application.OpenURL("https://vk.com/write-000000000");
        }
    }
}
