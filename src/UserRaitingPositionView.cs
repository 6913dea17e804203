/*
 * One row of a league rating list. SetData fills the bound position, name and chips properties
 * from a league user. It then fires events by rank and by whether the row belongs to the main
 * player. The row registers with VisibleValidator once and unregisters on destroy, and
 * LeftShadowActive toggles the left shadow image.
 */
using Assets.Scripts.Leagues;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Header;
using ByteSheep.Events;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using TMPro;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UserRaitingPositionView : View<ModelView>
{
    [SerializeField]
    private Image _leftShadow;
    [SerializeField]
    private AvatarView _avatarView;
    public AdvancedEvent OnPlayerIsTop;

    public AdvancedEvent OnPlayerIsNormal;

    public AdvancedEvent OnMainPlayer;
    public AdvancedEvent OnDontMainPlayer;
    public VisibleValidator.VisibleObject VisibleObject { get; private set; }

    [BindProperty(typeof(Text), "Position", nameof(UnityEngine.UI.Text.text), "", true)]
    public string Position
    {
        get => GetPropertyValue(() => Position);
        set => OnPropertyChanged(() => Position, value);
    }

    [BindProperty(typeof(Transform), "Gradient", "transform", "", true)]
    public string GradientTransform
    {
        get => GetPropertyValue(() => GradientTransform);
        set => OnPropertyChanged(() => GradientTransform, value);
    }

    [BindProperty(typeof(Text), "UserName", nameof(UnityEngine.UI.Text.text), "", true)]
    public string UserName
    {
        get => GetPropertyValue(() => UserName);
        set => OnPropertyChanged(() => UserName, value);
    }
    [BindProperty(typeof(TextMeshProUGUI), "Chips", nameof(TextMeshProUGUI.text), "", true)]
    public string Chips
    {
        get => GetPropertyValue(() => _chips);
        // Stores the raw value and skips repeats; the published value is formatted and followed by
        // TextMeshPro sprite 0.
        set
        {
            if (_chips == value)
                return;
            _chips = value;
            OnPropertyChanged(() => Chips, $"{value.GetCompleteFormattedString()}  <sprite=0>");
        }
    }
    private string _chips;

    [ContextMenu("Valide")]
    private void Valide()
    {
        VisibleObject.ValidateVisible(true);
    }
    
    public void SetData(LeagueModel.User user, bool isMain)
    {
        Chips = user.Score;
        // Registers only on first use, so later calls reuse the same visible object.
        if (VisibleObject == null)
        {
            VisibleObject = VisibleValidator.Register(gameObject);
        }
        VisibleObject.SetActive(true);
        AbusedManager.Abused abused = InstanceBase<AbusedManager>.Instance.GetAbused(user.Id);
        // The name shown is whatever the user's abused record returns for the given name.
        UserName = abused.GetName(user.Name);
        Position = user.Rank.ToString();
        // Clears the previous avatar first, then loads the new one unless its URL matches the
        // abused record's bad avatar URL.
        _avatarView.SetAvatar(null);
        if(abused.BadAvatarURL != user.UrlAvatar)
        {
            _avatarView.LoadAvatar(user.UrlAvatar);
        }

        // Ranks 1 to 3 count as top; each call fires exactly one event of each pair.
        if (user.Rank <= 3)
        {
            OnPlayerIsTop.Invoke();
        }
        else
        {
            OnPlayerIsNormal.Invoke();
        }

        if (isMain)
        {
            OnMainPlayer.Invoke();
        }
        else
        {
            OnDontMainPlayer.Invoke();
        }
    }

    /// <summary>
    /// Unregisters only if SetData registered the row.
    /// </summary>
    private void OnDestroy()
    {
        if(VisibleObject != null)
        {
            VisibleValidator.Unregister(gameObject);
        }
        VisibleObject = null;
    }

    public void LeftShadowActive(bool value)
    {
        _leftShadow.enabled = value;
    }
}
