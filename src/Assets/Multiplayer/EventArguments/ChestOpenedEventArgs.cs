/*
 * Carries the result of opening a chest: on success it holds the chest's alias, item parts and
 * collections string, and on error it holds only the chest id.
 */
using System;
using UI.Views.Chests;

namespace Assets.Multiplayer.EventArguments
{
    internal class ChestOpenedEventArgs : EventArgs
    {
        public ChestOpenedEventArgs(string chestId, string chestAlias, ItemPart[] itemParts, string currentCollections)
        {
            ChestId = chestId;
            ChestAlias = chestAlias;
            ItemParts = itemParts;
            CurrentCollections = currentCollections;
            HasError = false;
        }

        /// <summary>
        /// In the error form only ChestId is set, so ChestAlias, ItemParts and CurrentCollections
        /// stay null and readers should check HasError first.
        /// </summary>
        public ChestOpenedEventArgs(string chestId)
        {
            ChestId = chestId;
            HasError = true;
        }

        public string ChestId { get; private set; }
        public string ChestAlias { get; private set; }
        public ItemPart[] ItemParts { get; private set; }
        public string CurrentCollections { get; private set; }

        public bool HasError { get; private set; }
    }
}
