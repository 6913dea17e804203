using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using StandIns;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>The start runs alone: the engine stand-in, the singletons and the server stand-in's port are shared by the whole process.</summary>
    [CollectionDefinition("Start", DisableParallelization = true)]
    public class StartCollection
    {
    }

    /// <summary>
    /// The program's start (host/) as `dotnet run --project host` runs it, for a bounded number of frames: a new local
    /// user signs in, the configs load and the lobby is reached, listing the rooms the server stand-in holds.
    /// </summary>
    [Collection("Start")]
    public class StartTests
    {
        private readonly ITestOutputHelper _output;

        public StartTests(ITestOutputHelper output)
        {
            _output = output;
        }

        [Fact]
        public void StartSignsInANewLocalUserAndReachesTheLobby()
        {
            // Another player's open table, so that the lobby has a room to list.
            var state = new GameServerState();
            var owner = state.CreateAccount("Owner");
            var room = new ServerRoom("room-of-" + owner.Id) { PlayersExpected = 2, CardsCount = 36, GameKind = "Transfer", Bet = (int)state.LeagueBets[0] };
            room.Seats.Add(new ServerSeat { PlayerId = owner.Id, Name = owner.Name, Account = owner });
            owner.Room = room;
            state.Rooms.Add(room);

            var lines = new List<string>();
            BootResult result = Program.Boot(new BootOptions { Frames = 1800, ServerState = state, Report = lines.Add });
            foreach (var line in lines)
                _output.WriteLine(line);

            Assert.True(result.LobbyReached, "lobby not reached; scene " + result.Scene + ", screen " + result.Screen);
            Assert.Empty(result.Exceptions);
            var signedUp = state.Accounts.Values.Where(a => a.Id != owner.Id).ToList();
            Assert.Single(signedUp);
            Assert.Equal(signedUp[0].Id, result.PlayerId);
            Assert.Contains(room.Id, result.Rooms);
        }

        /// <summary>Job 1's version check: settings with a minimum version above the app's stop the start at MinimumVersionDialog, whose store button is pressed.</summary>
        [Fact]
        public void AMinimumVersionAboveTheAppsShowsTheVersionDialog()
        {
            var line = Jobs16To23Tests.RunJob(_output, "version", 900);

            Assert.Matches(@"^job version done: MinimumVersionDialog with its content MinimumVersionView \(text ""MESSAGE_MINIMUM_VERSION_TEXT"", button ""MESSAGE_MINIMUM_VERSION_BUTTON_TEXT""\); " +
                           @"the store button opens nothing \(no Application.OpenURL\), the dialog stays \(MinimumVersionDialog\); no client connected \(server accounts 0\)$", line);
        }

        /// <summary>Job 1's version check compares the major version first: an app 2.1.0 against a configured minimum 1.2.0 (major above, minor below) starts past it to the lobby, MinimumVersionDialog never shown.</summary>
        [Fact]
        public void AnAppWhoseMajorIsAboveTheMinimumsStartsPastTheVersionCheck()
        {
            // The settings asset and the app version as PreloaderCheck sets them, put back for the other starts of this process.
            var settings = Resources.Load<TextAsset>("Config/ConnectSettings");
            var raised = Newtonsoft.Json.Linq.JObject.Parse(settings.text);
            foreach (Newtonsoft.Json.Linq.JObject server in raised.PropertyValues())
                server["MinimumVersion"] = "1.2.0";
            var appVersion = Environment.GetEnvironmentVariable("DURAK_APP_VERSION");
            Resources.AddPlaceholder("Config/ConnectSettings", new TextAsset(raised.ToString()));
            Environment.SetEnvironmentVariable("DURAK_APP_VERSION", "2.1.0");
            var lines = new List<string>();
            try
            {
                BootResult result = Program.Boot(new BootOptions { Frames = 1800, Report = lines.Add });
                lines.ForEach(_output.WriteLine);

                Assert.True(result.LobbyReached, "lobby not reached; scene " + result.Scene + ", screen " + result.Screen);
                Assert.DoesNotContain(lines, l => l.Contains("MinimumVersionDialog"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DURAK_APP_VERSION", appVersion);
                Resources.AddPlaceholder("Config/ConnectSettings", settings);
            }
        }

        /// <summary>Job 1's maintenance flag: settings with IsWorkOnServer stop the start at WorksOnServerDialog with its message.</summary>
        [Fact]
        public void TheMaintenanceFlagShowsWorksOnServerDialog()
        {
            var line = Jobs16To23Tests.RunJob(_output, "maintenance", 900);

            Assert.Equal(@"job maintenance done: WorksOnServerDialog with its content CommonMessageView (""MESSAGE_WORK_ON_SERVER""); no client connected (server accounts 0)", line);
        }
    }
}
