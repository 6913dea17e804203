using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 11 to 15 (friends, chat, table invites, referral codes and VK, pushes) run from the program's start: the host (`--job NAME`)
    /// boots to the lobby against the server stand-in, other players are simulated clients of that server, and the host
    /// taps as the player would and prints what the server stand-in and the client hold. Each runs in its own process.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class SocialTests
    {
        private readonly ITestOutputHelper _output;

        public SocialTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job and returns its report's "job NAME ..." line; the start must end well.</summary>
        private string RunJob(string job)
        {
            return Jobs16To23Tests.RunJob(_output, job, 3000, 90000);
        }

        /// <summary>
        /// Job 11: from the lobby's social button, the friends tab lists the player's friends; the find-friend dialog finds no
        /// one by an unknown code and another player by his referral code, whose profile sends him a request and reports his
        /// nickname; the requests tab's badge counts two requests, on the requests tab one is accepted and one declined and the
        /// badge hides; a friend is removed through the dialog; the tab's VK block binds VK, then shows the VK friends, and
        /// its button opens their screen.
        /// </summary>
        [Fact]
        public void Job11_FriendsFoundRequestedAnsweredAndRemovedOnTheSocialScreen()
        {
            var line = RunJob("friends");
            var m = Regex.Match(line, @"^job friends done: friends tab showed Mate, Pal; code NOBODY1 found no one \(no results shown\); code \S+ found Found, request sent: server holds it True; " +
                                      @"Found's nickname reported: server holds name True; requests badge 2, then hidden; requests tab showed Asker, Other; Asker accepted \(row shows accepted True\), Other declined \(row shows declined True\); " +
                                      @"Mate removed through the dialog \(""(.*)""\); friends tab then showed Asker, Pal; " +
                                      @"server friends: the player \[Asker, Pal\], Pal \[the player\], Mate \[\], Found \[\], Asker \[the player\], Other \[\]; " +
                                      @"VK block showed ""FRIENDS_LOGIN_VK"", not signed in mark True, 0 friends; its button bound VK \(server VK id \S+\): AccountBindResultDialog shown, its OK returned to SelectTableActivity; " +
                                      @"the social button reopened the friends tab, its VK block still ""FRIENDS_LOGIN_VK""; then, with the tabs switched, ""FRIENDS_VK_WATCH_ALL"", not signed in mark False, friends Vera, Ivan; " +
                                      @"FriendsListVKActivity listed Vera, Ivan, its close button returned to SocialActivity over SelectTableActivity$");
            Assert.True(m.Success, line);
            Assert.NotEmpty(m.Groups[1].Value);
        }

        /// <summary>
        /// Job 13: friends' requests accepted on the notice; a table invite declined in the answer dialog (the inviter hears
        /// "no"), the next accepted from the notice (seated, he hears "ok"); at the table "invite all" and one friend's
        /// button each invite the one friend still free, not the one seated.
        /// </summary>
        [Fact]
        public void Job13_TableInvitesAreAnsweredFromTheNoticeAndSentFromTheTable()
        {
            var line = RunJob("room-invite");
            var m = Regex.Match(line, @"^job room-invite done: friends Pal True, Mate True; declined from the answer dialog: server answer no, Pal heard no; " +
                                      @"accepted from the notice: seated at (\S+) with 2 players, server answer ok, Pal heard ok; Mate got 2 invites to (\S+), Pal 0$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
        }

        /// <summary>
        /// Job 14: the player's own referral code is refused, another's taken (referrer, friend, both credited); the server's
        /// referral notice shows the reward dialog, whose take adds the reward on the client, and the referrer hears his; the
        /// share sheet gets the invitation; the VK settings' invite button shows the VK friends error while signed out; VK
        /// sign-in, the game's group joined; the invite button opens the VK friends screen, whose friend's button invites him
        /// and tells the server.
        /// </summary>
        [Fact]
        public void Job14_ReferralCodeRewardNoticesShareAndVkGroupAndFriendsScreen()
        {
            var line = RunJob("referral");
            var m = Regex.Match(line, @"^job referral done: referral dialog shows code (\S+); own code refused: referrer none, chips (\d+); " +
                                      @"code taken: referrer Mentor, friends True, player chips (\d+) -> (\d+) \(client (\d+)\), Mentor's (\d+) -> (\d+); " +
                                      @"reward dialog ReferralRewardDialog showed ""REFERRAL_REWARD_VIEW_MASTER_ADDED"" <sprite=0>(\d+); Mentor heard SlaveAdded \(slaves 1, chips (\d+)\); " +
                                      @"reward taken: client chips (\d+), client's referrer Mentor, notices left on the server 0; shared: ""(.+)""; " +
                                      @"invite while signed out showed VkFriendsErrorDialog ""VK_FRIENDS_ERROR_DIALOG_MESSAGE""; " +
                                      @"VK user \S+ signed in, the game's group showed VK_GROUP_JOIN_GAME, then VK_GROUP_GAME \(joined 140415383\); " +
                                      @"VK friends screen listed Vera, Ivan; VK invitations sent to 7001, server holds invited vk:7001$");
            Assert.True(m.Success, line);
            var rules = new StandIns.GameServerState();
            Assert.Equal(rules.StartChips.ToString(), m.Groups[2].Value);
            Assert.Equal(long.Parse(m.Groups[3].Value) + rules.ReferralSlaveChips, long.Parse(m.Groups[4].Value));
            Assert.Equal(m.Groups[3].Value, m.Groups[5].Value);
            Assert.Equal(long.Parse(m.Groups[6].Value) + rules.ReferralMasterChips, long.Parse(m.Groups[7].Value));
            Assert.Equal(rules.ReferralSlaveChips.ToString(), m.Groups[8].Value);
            Assert.Equal(rules.ReferralMasterChips.ToString(), m.Groups[9].Value);
            Assert.Equal(m.Groups[4].Value, m.Groups[10].Value);
        }

        /// <summary>
        /// Job 12: the chats tab lists the friend's chat, its row opens it (history shown, read); an empty message is not sent,
        /// two typed ones are; the friend's answer shows and is read; his edit and delete show when the chat is opened again;
        /// once he is no longer a friend a message to him is refused, and the error button shows the send failure's dialog.
        /// </summary>
        [Fact]
        public void Job12_ChatOpenedFromTheChatsTabSendsReadsAndReloadsItsHistory()
        {
            var line = RunJob("chat");
            var m = Regex.Match(line, @"^job chat done: chats tab listed Pal: ""hello"" \(1 unread\); chat with Pal showed \[Pal: hello\], server marked read True; " +
                                      @"an empty message sent nothing \(server 1 message, input """"\); sent \[me: hi Pal \| me: see you\]; " +
                                      @"Pal's answer shown \[Pal: let's play\], server marked read True, Pal heard read True; " +
                                      @"the open chat still showed \[Pal: hello \| me: hi Pal \| me: see you \| Pal: let's play\]; " +
                                      @"reopened it showed \[(.+)\]; server chat \S+: \[(.+)\]; " +
                                      @"to a former friend: server 3 messages, the chat showed \[(.+)\] \(last marked sent True, failed False\), input kept ""are you there""; " +
                                      @"MessageSendFailDialog showed ""MESSAGES_SEND_FAIL_POPUP_TITLE"" with its content \(MessageSendFailDialog, send again and delete\), the delete closed it$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[3].Value);
            Assert.Equal("me: hi Pal | me: see you | Pal: let's play now", m.Groups[1].Value);
            Assert.Equal("player: hi Pal | player: see you | Pal: let's play now (read)", m.Groups[2].Value);
        }

        /// <summary>
        /// Job 15: the device's push token reaches the server; tapped pushes open the social screen's requests tab, the
        /// friend's chat and the friend's table.
        /// </summary>
        [Fact]
        public void Job15_PushTokenIsSentAndTappedPushesOpenTheirScreens()
        {
            var line = RunJob("push");
            var m = Regex.Match(line, @"^job push done: server holds the device's push token (\S+); pushes tapped invite, chatMessage, roomInvite; " +
                                      @"friend invite opened SocialActivity on tab Notifications; chat message opened SocialActivity with the chat of Pal; " +
                                      @"table invite seated the player at \S+ \(2 players\), Pal heard ok; ");
            Assert.True(m.Success, line);
            Assert.Equal(Firebase.Messaging.FirebaseMessaging.Token, m.Groups[1].Value);
        }
    }
}
