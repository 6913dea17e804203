/*
 * Json.NET converter for Room: writes Id, Bet, CardsCount, GameKind, PlayersExpected and Players
 * as named properties and reads the same names back. Players go through the passed serializer, so
 * each player is handled by whatever converter is registered for Player.
 */
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;
using model;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;


namespace Extensions.JsonSerializers
{
    public class RoomSerializer : BaseCustomSerializer
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);

            var room = (Room)value;

            writer.WriteStartObject();

            WriteValue("Id", room.Id);
            WriteValue("Bet", room.Bet);
            WriteValue("CardsCount", room.CardsCount);
            WriteValue("GameKind", room.GameKind);
            WriteValue("PlayersExpected", room.PlayersExpected);
            // Players is written through the WriteValue overload that matches its static type, as
            // an array or object of players.
            WriteValue("Players", room.Players);

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);

            // No property is checked for presence; a missing Id or GameKind throws on ToString.
            var room = new Room(jsonObject["Id"].ToString())
            {
                GameKind = jsonObject["GameKind"].ToString(),
                Bet = jsonObject["Bet"].ToInt(),
                Players = jsonObject["Players"].ToObject<logic.List<Player>>(serializer),
                CardsCount = jsonObject["CardsCount"].ToInt(),
                PlayersExpected = jsonObject["PlayersExpected"].ToInt()
            };


            return room;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Room).IsAssignableFrom(objectType);
        }
    }
}
