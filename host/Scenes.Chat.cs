using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string Chat = "Assets.Scripts.UI.Views.Shared.SocialActivity.Messages.";

        /// <summary>
        /// The social screen's chats tab (ChatsList over its scroll) and its open chat (ChatBlock: the interlocutor, the
        /// messages list over its scroll, the input field, the send and back buttons, the locked-chat panel and the history's
        /// validator), both switched by the screen's tabs (the chats tab's button); their rows are the holder prefabs of
        /// <see cref="ChatHolders"/> and <see cref="MessageHolders"/>.
        /// </summary>
        private static void ChatTemplates(SceneBuilder.Root social)
        {
            if (social.Component == null)
                return;
            social.Fill("_chatsList._canvasGroup", "_chatsList._graphicRaycaster", "_chatsList._emptyObj", "_tabsController._chatsButton", "_tabsController._chatBlock")
                .Share("_tabsController._chatsList", "_chatsList")
                .Share("_tabsController._chatBlock._tabsController", "_tabsController");
            var chats = Field(social.Component, "_chatsList");
            Scroll(new SceneBuilder.Root(null, chats.gameObject, chats), "_scroll");
            var block = Field(Field(social.Component, "_tabsController"), "_chatBlock");
            Placeholders.Fill(block, "_canvasGroup", "_graphicRaycaster", "_backButton", "_avatar._nameLabel", "_inputField", "_vipChatObj", "_footerDelimeter", "_sendButton",
                "_chatLockedController._sendInviteButton", "_chatLockedController._inviteSentRoot", "_chatUnlockedContainer", "_firstLoadingObj", "_messagesValidator", "_emptyBkg",
                "_messagesList._canvasGroup", "_messagesList._graphicRaycaster", "_messagesList._emptyObj", "_messagesList._scrollToBottomButton", "_messagesList._loadingObj",
                "_messagesList._viewWithKeyboardResizer", "_messagesList._inputFieldSizeController._content", "_messagesList._inputFieldSizeController._viewport",
                "_messagesList._inputFieldSizeController._scrollRect");
            Placeholders.Share(block, "_messagesList._inputFieldSizeController._inputField", "_inputField");
            var messages = Field(block, "_messagesList");
            Scroll(new SceneBuilder.Root(null, messages.gameObject, messages), "_scroll");
            // The input's text scrolls in its viewport (the size controller keeps it at the caret's line).
            var input = Field(messages, "_inputFieldSizeController");
            var inputScroll = (ScrollRect)Field(input, "_scrollRect");
            inputScroll.content = (RectTransform)Field(input, "_content");
            inputScroll.viewport = (RectTransform)Field(input, "_viewport");
        }

        /// <summary>The chats tab's row ("chats_holders": ChatPrototype), by the name its adapter asks.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase ChatHolders()
        {
            return Category("chats_holders", Holder("ChatPrototype", "Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab.ChatsListItem", h =>
                Placeholders.Fill(h, "_avatar._nameLabel", "_lastMessageLabel", "_timeLabel", "_unreadCountLabel", "_unreadObj", "_openButton")));
        }

        /// <summary>
        /// The chat's message row ("messages_holders": MessagePrototype): the sent and received bubbles (text, time, layout;
        /// the sent one's marks and its fail button), and the hidden template the row measures a message's height with (a
        /// layout over a text).
        /// </summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase MessageHolders()
        {
            return Category("messages_holders", Holder("MessagePrototype", Chat + "MessagesListItem", h =>
            {
                Placeholders.Fill(h, "_messageSent._messageLabel", "_messageSent._timeLabel", "_messageSent.layout", "_messageSent._readObj", "_messageSent._failObj",
                    "_messageSent._sentObj", "_messageSent._errorLabel", "_messageSent._errorButton", "_messageSent._errorLabelRectTransform",
                    "_messageReceived._messageLabel", "_messageReceived._timeLabel", "_messageReceived.layout", "_messageTemplate");
                var template = (RectTransform)h.GetType().GetField("_messageTemplate", Members).GetValue(h);
                template.gameObject.AddComponent<HorizontalLayoutGroup>();
                Control<Text>(template.gameObject, "Text");
            }));
        }
    }
}
