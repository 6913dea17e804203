using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.VkApiForMobile.Scripts.Helpers
{
	/// <summary>
	/// VkHelpers mixin.
	/// </summary>
	public static class VkHelper
	{
		/// <summary>
		/// One generator and one builder are shared by every caller, so only one request can be
		/// built at a time and each new request wipes the previous text.
		/// </summary>
		private static readonly RequestGenerator Generator = new RequestGenerator();
		/// <summary>
		/// Shared by the generator and by ParseResponseUrl, so parsing a redirect also clears any
		/// request being built.
		/// </summary>
		private static readonly StringBuilder Sb = new StringBuilder(128);

		/// <summary>
		/// Helpers for quickly generate api requests, containing main rules for create ones correctly of them.
		/// </summary>
		/// <returns>Helper for request generator.</returns>
		public static RequestGenerator GetGenerator()
		{
			// Returns the builder as it stands, so the caller must start with SetRootUri or
			// SetGroupApi to clear leftover text.
			return Generator;
		}

		/// <summary>
		/// Helpers for quickly generate api requests, containing main rules for create ones correctly of them.
		/// </summary>
		/// <param name="group">Api group for import (example: photos, users, wall, etc...).</param>
		/// <returns>Helper for request generator.</returns>
		public static RequestGenerator GetGenerator(string group)
		{
			// SetGroupApi resets the builder first, so any unfinished request is lost here.
			Generator.SetGroupApi(group);
			return Generator;
		}

		/// <summary>
		/// Helpers for quickly generate api requests, containing main rules for create ones correctly of them.
		/// </summary>
		/// <param name="group">Api group for import (example: photos, users, wall, etc...).</param>
		/// <param name="requestMetod"></param>
		/// <returns>Helper for request generator.</returns>
		public static RequestGenerator GetGenerator(string group, string requestMetod)
		{
			Generator.SetGroupApi(group);
			Generator.SetRequestMetod(requestMetod);

			return Generator;
		}

		/// <summary>
		/// Parse API response string.
		/// Attention!!! Does not support escape characters! (Only simple % escape symbols).
		/// </summary>
		/// <param name="url">Response url</param>
		/// <param name="startIndex">Start search char.</param>
		/// <returns>Dictionary of [Param keys] and [Param values].</returns>
		public static Dictionary<string, string> ParseResponseUrl(this string url, int startIndex)
		{
			// A start index at or past the end means there is nothing to parse, and an empty map
			// is returned.
			if (url.Length < startIndex + 1)
			{
				return new Dictionary<string, string>(0);
			}

			StringBuilder sb = Sb;

			sb.Length = 0;
			sb.Append(url);
			// Drops the prefix, for example the 32 characters of the blank-page address plus '#',
			// leaving only the fragment.
			sb.Remove(0, startIndex);
			// Only "%20" is decoded; every other percent escape stays as written.
			sb.Replace("%20", " ");

			url = sb.ToString();

			// The builder is reused from here on to collect the current key or value.
			sb.Length = 0;

			string key = null;

			Dictionary<string, string> response = new Dictionary<string, string>();

			for (int i = 0; i < url.Length; i++)
			{
				char c = url[i];

				// An '&' seen before any '=' is not a separator, so it is appended to the text
				// instead.
				if (c == '&' && key != null)
				{
					response[key] = sb.ToString();
					key = null;
					sb.Length = 0;
				}
				else if (c == '=')
				{
					// A second '=' in one pair makes the value so far the new key and drops the
					// old one.
					key = sb.ToString();
					sb.Length = 0;
				}
				else
				{
					// A '+' is read as a space, as in form encoding.
					sb.Append(c == '+' ? ' ' : c);
				}
			}

			// Stores the last pair, which has no trailing '&'. A trailing key with no '=' is
			// dropped, and a repeated key keeps its last value.
			if (key != null)
			{
				response[key] = sb.ToString();
			}

			return response;
		}

		/// <summary>
		/// Request generator.
		/// Helpers for quickly generate api requests.
		/// </summary>
		public class RequestGenerator : IDisposable
		{
			/// <summary>
			/// Params count in current url.
			/// </summary>
			public int ParamsCount { get; protected set; }

			/// <summary>
			/// Start params index.
			/// </summary>
			public int BeginParamsIndex { get; protected set; }

			/// <summary>
			/// Clear data and request helperr valued.
			/// </summary>
			public void Dispose()
			{
				// Resets the counters and the shared text; nothing is released, so the generator
				// can still be used afterwards.
				ParamsCount = 0;
				BeginParamsIndex = 0;

				Sb.Length = 0;
			}

			private void BeginParam(string paramName)
			{
				// The first parameter follows the '?' directly; every later one is preceded by
				// '&'.
				if (ParamsCount > 0)
				{
					Sb.Append('&');
				}

				ParamsCount++;

				// Names and values are appended as they are, with no URL encoding, so callers must
				// pass text that is already valid in a query.
				Sb.Append(paramName);
				Sb.Append('=');
			}

			/// <summary>
			/// Get request uri.
			/// </summary>
			/// <param name="group">Api group for import (example: photos, users, wall, etc...)</param>
			/// <returns>Request generator helper.</returns>
			public RequestGenerator SetGroupApi(string group)
			{
				// The group, for example "apps.", is appended straight after the root, so the
				// method name then follows without a separator.
				SetRootUri("https://api.vk.com/method/");
				Sb.Append(group);

				return this;
			}

			/// <summary>
			/// Get request uri.
			/// </summary>
			/// <param name="rootUri">Request uri.</param>
			/// <returns>Request generator helper.</returns>
			public RequestGenerator SetRootUri(string rootUri)
			{
				// Starting a new root always clears the previous request and counters.
				Dispose();

				Sb.Append(rootUri);
				return this;
			}

			/// <summary>
			/// Api request method name.
			/// </summary>
			/// <param name="method">REST method name.</param>
			/// <returns>Request generator helper.</returns>
			public RequestGenerator SetRequestMetod(string method)
			{
				Sb.Append(method);
				Sb.Append('?');

				// Marks where the query starts, so the parameters begin right after the '?'.
				BeginParamsIndex = Sb.Length;

				return this;
			}

			/// <summary>
			/// Add char param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="value">Value.</param>
			/// <returns>Request generator helper.</returns>
			public RequestGenerator AddParam(string name, char value)
			{
				BeginParam(name);
				Sb.Append(value);

				return this;
			}

			/// <summary>
			/// Add string param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="value">Value.</param>
			/// <returns>Request generator helper.</returns>
			public RequestGenerator AddParam(string name, string value)
			{
				BeginParam(name);
				Sb.Append(value);

				return this;
			}

			/// <summary>
			/// Add int param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="value">Value.</param>
			/// <returns>Request generator helper.</returns>
			internal RequestGenerator AddParam(string name, int value)
			{
				BeginParam(name);
				// Appended with the current culture's integer format.
				Sb.Append(value);

				return this;
			}

			/// <summary>
			/// Add enum param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="value">Value.</param>
			/// <returns>Request generator helper.</returns>
			internal RequestGenerator AddParam(string name, Enum value)
			{
				BeginParam(name);
				// Appended by the enum member name, for example RequestType.invite becomes
				// "invite".
				Sb.Append(value);

				return this;
			}

			/// <summary>
			/// Add string array param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="separator">Items separator.</param>
			/// <param name="values">Values.</param>
			/// <returns>Request generator helper.</returns>
			internal RequestGenerator AddParam(string name, string separator, string[] values)
			{
				BeginParam(name);

				// An empty array gives the name and '=' with no value; a null array throws.
				for (int i = 0; i < values.Length; i++)
				{
					if (i > 0)
					{
						Sb.Append(separator);
					}

					Sb.Append(values[i]);
				}

				return this;
			}

			/// <summary>
			/// Add string array param.
			/// </summary>
			/// <param name="name">Param name.</param>
			/// <param name="separator">Items separator.</param>
			/// <param name="values">Values.</param>
			/// <returns>Request generator helper.</returns>
			internal RequestGenerator AddParam(string name, char separator, string[] values)
			{
				BeginParam(name);

				for (int i = 0; i < values.Length; i++)
				{
					if (i > 0)
					{
						Sb.Append(separator);
					}

					Sb.Append(values[i]);
				}

				return this;
			}

			public override string ToString()
			{
				return Sb.ToString();
			}
		}
	}
}
