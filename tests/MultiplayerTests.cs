/*
 * Sends a GetRooms server message through the game's internal JsonParser, reached by reflection,
 * and passes the resulting Response to a MultiplayerModel. The test then calls the model's private
 * Update to stand in for one frame, and checks the room list its GetRooms callback received. A
 * second test runs the parsed rooms through a RoomFilter. The model is reused once one exists in
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using gameLogic.card;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Durak.Tests
{
    /// <summary>
    /// A server message goes through JsonParser into MultiplayerModel, which reports it to its
    /// listeners, as in the lobby's room list (job 5).
    /// </summary>
    public class MultiplayerTests
    {
        /// <summary>
        /// The test expects room-1's string Bet "100" read as 100, and only room-1 and room-2 in
        /// the reported list; no-bet has no Bet and no GameKind.
        /// </summary>
        private const string GetRoomsMessage = @"{
            ""MessageType"": ""GetRooms"",
            ""MessageText"": {
                ""Rooms"": [
                    { ""Id"": ""room-1"", ""PlayersExpected"": 3, ""CardsCount"": 36, ""GameKind"": ""Transfer"", ""Bet"": ""100"", ""Players"": [] },
                    { ""Id"": ""room-2"", ""PlayersExpected"": 2, ""CardsCount"": 24, ""GameKind"": ""Throwing"", ""Bet"": 5000, ""IsPrivate"": true, ""IsHidden"": true },
                    { ""Id"": ""no-bet"", ""PlayersExpected"": 4, ""CardsCount"": 52 }
                ]
            }
        }";

        private static Response Parse(string json)
        {
            // The true argument makes a missing or renamed type throw a TypeLoadException here
            // rather than return null.
            Type parser = typeof(MultiplayerModel).Assembly.GetType("Assets.Multiplayer.Service.JsonParser", true);
            MethodInfo parse = parser.GetMethod("ParseResponse", BindingFlags.Public | BindingFlags.Static);
            return (Response)parse.Invoke(null, new object[] { JObject.Parse(json) });
        }

        private static MultiplayerModel CreateModel()
        {
            var modelObject = new GameObject("MultiplayerModel");
            var movesObject = new GameObject("MoveCardController");
            movesObject.AddComponent<MoveCardController>();
            movesObject.transform.SetParent(modelObject.transform);
            // A model already initialized in the process is returned as it is, so callbacks
            // attached elsewhere can still be on it.
            return MultiplayerModel.IsInitialized ? MultiplayerModel.Instance : modelObject.AddComponent<MultiplayerModel>();
        }

        private static void RunFrame(MultiplayerModel model)
        {
            // Update is non-public and is invoked once, in place of a frame of the player loop.
            typeof(MultiplayerModel).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, null);
        }

        [Fact]
        public void GetRoomsMessageGivesTheModelsRoomList()
        {
            Response response = Parse(GetRoomsMessage);
            Assert.NotNull(response);
            Assert.Equal("GetRooms", response.MessageType);

            MultiplayerModel model = CreateModel();
            List<Room> reported = null;
            Action<EventArgs> onRooms = e => reported = ((GetRoomsEventArgs)e).Rooms;
            model.AddCallback("GetRooms", onRooms);
            try
            {
                model.CompleteResponse(response);
                RunFrame(model);
            }
            finally
            {
                // Removed in finally, so a later test reusing the same model never writes into
                // this test's local.
                model.RemoveCallback("GetRooms", onRooms);
            }

            Assert.NotNull(reported);
            Assert.Equal(new[] { "room-1", "room-2" }, reported.Select(r => r.Id).ToArray());

            Room first = reported[0];
            Assert.Equal(3, first.PlayersExpected);
            Assert.Equal(36, first.CardsCount);
            Assert.Equal("Transfer", first.GameKind);
            Assert.Equal(100, first.Bet);
            Assert.Empty(first.Players);
            Assert.False(first.IsPrivate);
            Assert.True(first.IsAvaible);

            Room second = reported[1];
            Assert.Equal(5000, second.Bet);
            Assert.True(second.IsPrivate);
            Assert.True(second.IsHiddenByServer);
            Assert.False(second.IsAvaible);
        }

        [Fact]
        public void LobbyFilterSelectsRoomsBySeatsDeckKindAndAccess()
        {
            Response response = Parse(GetRoomsMessage);
            // Data["Rooms"] already holds Room objects, so filtering needs no model.
            var rooms = (List<Room>)response.Data["Rooms"];
            var filter = new RoomFilter(new[] { "3" }, new[] { "36" }, new[] { "Transfer" }, new[] { "Public" });

            // room-2 fails on seats (2) and deck (24), and no-bet on seats (4) and deck (52),
            // leaving only room-1.
            Assert.Equal(new[] { "room-1" }, rooms.Where(filter.ValidateRoom).Select(r => r.Id).ToArray());
        }
    }
}
