/*
 * Creates the bot objects for a game from a template, replacing the bots from any earlier call,
 * and keeps a table of personalities by bot name that is applied to each bot as it is made. A
 * personality must be registered before CreateBots to reach that bot, and Init must run first so
 * that the bot list exists.
 */
using System.Collections.Generic;
using Assets.AI.Durak.Personality;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.AI.Durak
{
    public class BotFactory : InstanceBase<BotFactory>
    {
        public const string DefaultBotName = "Даша";

        public const string AvatarKey = "BotDasha";
	
        /// <summary>
        /// Only the first entry is cloned, and it is used for every bot.
        /// </summary>
        [SerializeField] private SimpleAI[] _botBase;
        private List<SimpleAI> _bots;
        private Dictionary<string, BasePersonality> _personalities = new Dictionary<string, BasePersonality>();

        public override void Init()
        {
            base.Init();
            _bots = new List<SimpleAI>();
        }

        public void SetPersonality(string botName, BasePersonality personality)
        {
            _personalities[botName] = personality;
        }

        /// <summary>
        /// Each name gives one clone parented to this object, with its name and id both set to that
        /// name; duplicate names give separate bots with the same id.
        /// </summary>
        public void CreateBots(string[] names, string gameKind)
        {
            foreach (var item in _bots)
            {
                var value = item;
                Object.Destroy(value.gameObject);
            }

            _bots.Clear();

            foreach (var item in names)
            {
                var botObj = Object.Instantiate(_botBase[0].gameObject, transform, false);
                var bot = botObj.GetComponent<SimpleAI>();
                bot.name = bot.BotId = item;
                bot.CurrentGameKind = gameKind;
                if (_personalities.ContainsKey(item))
                {
                    bot.SetPersonality(_personalities[item]);
                }
                _bots.Add(bot);
            }
        }

        public bool TryGetPersonality(string botName, out BasePersonality personality)
        {
            if (_personalities.ContainsKey(botName))
            {
                personality = _personalities[botName];
                return true;
            }
            personality = null;
            return false;
        }
    }
}
