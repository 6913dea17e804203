/*
 * Builds navigation nodes from a JSON map whose activities and dialogs sections each hold named
 * entries with a method and optional transactions and blockers arrays. Both sections go into one
 * dictionary keyed by entry name. Dialogs are read after activities, so a dialog overwrites an
 * activity with the same name.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UINavigator.Core.NavigationMap;

namespace Assets.Scripts.UI.Views.UIMap
{
	internal class MapParser : INavigationMapParser
	{
		public Dictionary<string, NavigationMapNode> Parse(string map)
		{
			JObject root = JObject.Parse(map);
			Dictionary<string, NavigationMapNode> nodes = new Dictionary<string, NavigationMapNode>();
			if (root["activities"] != null)
			{
				JObject activities = (JObject)root["activities"];
				foreach (KeyValuePair<string, JToken> activity in activities)
				{
					// The string cast gives null when method is absent; the dialogs loop calls
					// ToString instead, so there method must be present.
					string method = (string)activity.Value["method"];
					List<string> transactions = GetList(activity.Value["transactions"]);
					List<string> blockers = GetList(activity.Value["blockers"]);
					NavigationMapNode node = new NavigationMapNode(method, transactions, blockers);
					nodes[activity.Key] = node;
				}
			}
			if (root["dialogs"] != null)
			{
				JObject dialogs = root["dialogs"] as JObject;
				foreach (KeyValuePair<string, JToken> dialog in dialogs)
				{
					string method = dialog.Value["method"].ToString();
					List<string> transactions = GetList(dialog.Value["transactions"]);
					List<string> blockers = GetList(dialog.Value["blockers"]);
					NavigationMapNode node = new NavigationMapNode(method, transactions, blockers);
					nodes[dialog.Key] = node;
				}
			}
			return nodes;
		}

		/// <summary>
		/// A missing value and a non-array value both become an empty list.
		/// </summary>
		private List<string> GetList(JToken token)
		{
			if (token == null)
			{
				return new List<string>(0);
			}
			List<string> list;
			JArray array = token as JArray;
			if (array != null)
			{
				list = new List<string>(array.Count);
				foreach (JToken item in array)
				{
					list.Add((string)item);
				}
			}
			else
			{
				list = new List<string>(0);
			}
			return list;
		}
	}
}
