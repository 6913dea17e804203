/*
 * Dialog name strings, one per constant, looked up by these names. In every constant except
 * BadNicknameDialog the string equals the constant's own name, so renaming a constant does not
 * change the looked-up name unless its value is edited too.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Dialogs
{
    internal static class DialogMapName
    {
        public const string KickedDialog = "KickedDialog";
        public const string AdErrorDialog = "AdErrorDialog";
        public const string NoConnectionDialog = "NoConnectionDialog";
        public const string WaitingDialog = "WaitingDialog";
        public const string ChangeNameDialog = "ChangeNameDialog";
        public const string ChangeNameErrorDialog = "ChangeNameErrorDialog";
        public const string InvalidNicknameDialog = "InvalidNicknameDialog";
        public const string WorksOnServerDialog = "WorksOnServerDialog";
        public const string ExitAppDialog = "ExitAppDialog";
        public const string LadderOfflineTipDialog = "LadderOfflineTipDialog";
        /// <summary>
        /// Referral dialogs: the main one, its add error and its reward.
        /// </summary>
        public const string ReferralDialog = "ReferralDialog";
        public const string AddReferralErrorDialog = "AddReferralErrorDialog";
        public const string ReferralRewardDialog = "ReferralRewardDialog";
        public const string VkMessageDialog = "VkMessageDialog";
        public const string FileBrowserDialog = "FileBrowserDialog";
        public const string MinimumVersionDialog = "MinimumVersionDialog";
        public const string HelpDialog = "HelpDialog";
        public const string RemoveChatDialog = "RemoveChatDialog";
        public const string MessageSendFailDialog = "MessageSendFailDialog";
        public const string ExitTableDialog = "ExitTableDialog";
        public const string TableErrorDialog = "TableErrorDialog";
        public const string ManualSetupErrorDialog = "ManualSetupErrorDialog";
        public const string EmojiDialog = "EmojiDialog";
        public const string TextSmilesDialog = "TextSmilesDialog";
        /// <summary>
        /// The only value that differs from its constant name: lookups through this constant use
        /// BadNicknameTiketView, so any asset or map entry must carry that exact spelling.
        /// </summary>
        public const string BadNicknameDialog = "BadNicknameTiketView";
        public const string RemoveFriendDialog = "RemoveFriendDialog";
        public const string InviteFriendsDialog = "InviteFriendsDialog";
        public const string EnterCodeFromMessageDialog = "EnterCodeFromMessageDialog";
        public const string MediaAccessRationaleDialog = "MediaAccessRationaleDialog";
        public const string AnswerInviteToRoomDialog = "AnswerInviteToRoomDialog";
        /// <summary>
        /// Account dialogs follow: authentication, account not found, bind result, selection,
        /// change confirmation, and later authentication failure and another active account.
        /// </summary>
        public const string AuthenticationDialog = "AuthenticationDialog";
        public const string AccountNotFoundDialog = "AccountNotFoundDialog";
        public const string AccountBindResultDialog = "AccountBindResultDialog";
        public const string AccountSelectionDialog = "AccountSelectionDialog";
        public const string AccountChangeConfirmDialog = "AccountChangeConfirmDialog";
        public const string PurchaseResultDialog = "PurchaseResultDialog";
        public const string AuthenticationFailedDialog = "AuthenticationFailedDialog";
        public const string AnotherActiveAccountDialog = "AnotherActiveAccountDialog";
        public const string NewGameDialog = "NewGameDialog";
    }
}
