/*
 * Keeps a locally reported bad nickname and bad avatar URL for each user id and persists them
 * through ClientOnlySaver. Reporting a value stores it, sets a removal time seven days ahead and
 * raises AbuseChanged; GetName, GetAvatarURL and GetAvatar then return a default name or null for
 * matching values. Entries live in a static dictionary that Load fills on Init and that Save
 * writes when the saver asks, leaving out empty or expired entries. Avatar URLs are compared after
 * "128x128" is rewritten to "256x256", so both sizes of one picture match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Multiplayer.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Assets.Scripts.UI.Views.BadNicknameTiket {
    public class AbusedManager : InstanceBase<AbusedManager> {
        public class Abused {
            /// <summary>
            /// Meaningful only while _hasRemoveDate is true; an entry without a removal date never
            /// expires in ToJObject.
            /// </summary>
            private DateTime _removeDate;

            private bool _hasRemoveDate;

            public string BadNickname { get; private set; }

            public string BadAvatarURL { get; private set; }

            public Abused() {
            }

            /// <summary>
            /// Reads the form that ToJObject writes. A remove_date that doesn't parse as dd.MM.yy
            /// leaves the entry without expiry.
            /// </summary>
            public Abused(JObject save) {
                JToken nicknameToken = save["bad_nickname"];
                JToken avatarToken = save["bad_avatar"];
                BadNickname = nicknameToken.SelfToString();
                BadAvatarURL = avatarToken.SelfToString();
                string removeDate = save["remove_date"].SelfToString();
                _hasRemoveDate = DateTime.TryParseExact(removeDate, "dd.MM.yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _removeDate);
            }

            public bool IsNicknameBad(string nickName) {
                return nickName == BadNickname;
            }

            public bool IsAvatarBad(string avatarURL) {
                // Rewrites the size marker because AbusedAvatar stores reported URLs in the
                // 256x256 form. For example, ".../128x128/a.png" matches a stored
                // ".../256x256/a.png". avatarURL must not be null.
                var url256 = avatarURL.Replace("128x128", "256x256");
                return url256 == BadAvatarURL;
            }

            public bool IsAvatarBad(UnityEngine.Sprite sprite) {
                if (sprite == null) {
                    return false;
                }

                // A sprite that AvatarsCache can't map to a URL is never reported as bad.
                var url = AvatarsCache.GetUrlBySprite(sprite);
                return url != null && IsAvatarBad(url);
            }

            public void AbusedNickname(string playerId, string nickName) {
                BadNickname = nickName;
                UpdateRemoveDate();
                // The null-conditional raise does nothing when the static event has no listeners.
                AbuseChanged?.Invoke(playerId, this);
            }

            public void AbusedAvatar(string playerId, UnityEngine.Sprite avatar) {
                var url = AvatarsCache.GetUrlBySprite(avatar);
                AbusedAvatar(playerId, url);
            }

            public void AbusedAvatar(string playerId, string avatarUrl) {
                BadAvatarURL = avatarUrl;
                if (BadAvatarURL != null) {
                    BadAvatarURL = BadAvatarURL.Replace("128x128", "256x256");
                }
                UpdateRemoveDate();
                AbuseChanged?.Invoke(playerId, this);
            }

            private void UpdateRemoveDate() {
                // Seven days from now in UTC, which ToJObject compares against UtcNow.
                _removeDate = DateTime.UtcNow.AddDays(7d);
                _hasRemoveDate = true;
            }

            /// <summary>
            /// Overwrites both values from outside data and reports whether either changed; a null
            /// argument counts as a change even when the stored value is already null. Unlike
            /// AbusedAvatar, this stores the avatar as given, without the 256x256 rewrite, and
            /// leaves the removal date and AbuseChanged alone.
            /// </summary>
            public bool Update(string badNickname, string badAvatar) {
                bool result = false;

                if (badNickname == null || badNickname != BadNickname) {
                    BadNickname = badNickname;
                    result = true;
                }

                if (badAvatar == null || badAvatar != BadAvatarURL) {
                    BadAvatarURL = badAvatar;
                    result = true;
                }

                return result;
            }

            /// <summary>
            /// A name equal to BadNickname is replaced with the translated DEFAULT_PLAYER_NAME;
            /// this includes a null name when nothing was reported, since BadNickname is then null
            /// too.
            /// </summary>
            public string GetName(string name) {
                if (BadNickname == name) {
                    return Assets.Scripts.Services.Resources.ResourcesService.Translate("DEFAULT_PLAYER_NAME");
                }

                return name;
            }

            /// <summary>
            /// Returns null to hide a reported avatar. With nothing reported, BadAvatarURL is null,
            /// so a null input returns null and any other URL comes back in its 256x256 form.
            /// </summary>
            public string GetAvatarURL(string avatarURL) {
                if (avatarURL != null) {
                    avatarURL = avatarURL.Replace("128x128", "256x256");
                }

                if (BadAvatarURL == avatarURL) {
                    return null;
                }

                return avatarURL;
            }

            /// <summary>
            /// Sprites that AvatarsCache knows are compared by URL. A sprite it can't map is kept
            /// only while no avatar is reported for this user, because the match can't be checked.
            /// </summary>
            public UnityEngine.Sprite GetAvatar(UnityEngine.Sprite avatar) {
                string url = AvatarsCache.GetUrlBySprite(avatar);
                if (url != null) {
                    url = url.Replace("128x128", "256x256");
                    if (BadAvatarURL == url) {
                        return null;
                    }

                    return avatar;
                }

                if (BadAvatarURL == null) {
                    return avatar;
                }

                return null;
            }

            public JObject ToJObject() {
                // Returns null, meaning the entry is skipped, when both values are empty or the
                // removal time has passed.
                if ((string.IsNullOrEmpty(BadAvatarURL) && string.IsNullOrEmpty(BadNickname)) ||
                    _hasRemoveDate && DateTime.UtcNow > _removeDate) {
                    return null;
                }

                // Casting a null string to JToken stores a JSON null value, so both keys are
                // always present.
                JObject save = new JObject {
                    { "bad_nickname", (JToken)BadNickname },
                    { "bad_avatar", (JToken)BadAvatarURL }
                };

                if (_hasRemoveDate) {
                    // Only the day is written, as two-digit day, month and year, so after a reload
                    // the expiry falls at midnight of that day. Load reads it back in the same
                    // format, whatever the device's culture.
                    save["remove_date"] = (JToken)_removeDate.ToString("dd.MM.yy", CultureInfo.InvariantCulture);
                }

                return save;
            }
        }

        public static event Action<string, Abused> AbuseChanged;

        /// <summary>
        /// Static, so the entries are shared by every instance and last as long as the process.
        /// </summary>
        private static readonly Dictionary<string, Abused> Abuseds = new Dictionary<string, Abused>();

        /// <summary>
        /// Never returns null: an unknown id gets a new empty Abused, which is stored so that later
        /// reports on it are saved. userId must not be null.
        /// </summary>
        public Abused GetAbused(string userId) {
            if (!Abuseds.ContainsKey(userId)) {
                return Abuseds[userId] = new Abused();
            }

            return Abuseds[userId];
        }

        public override void Init() {
            base.Init();
            ClientOnlySaver.OnSaveClientData += Save;
            ClientOnlySaver.Execute(Load);
        }

        /// <summary>
        /// Writes an empty value when every entry is empty or expired, so they don't load again.
        /// </summary>
        private void Save(ISmartHashtable smartHashtable) {
            // With no entries at all, the method returns without writing, so the saver's previous
            // value stays.
            if (Abuseds.Count == 0) {
                return;
            }

            JObject obj = new JObject();
            int num = 0;

            foreach (KeyValuePair<string, Abused> abused in Abuseds) {
                JObject jObject = abused.Value.ToJObject();
                if (jObject == null) {
                    continue;
                }

                num++;
                obj[abused.Key] = (JToken)jObject;
            }

            // Formatting.None writes the JSON on one line. For example, with two entries of which
            // one has expired, the written object has a single key.
            smartHashtable.SetString("Abuseds", num > 0 ? ((JToken)obj).ToString(Formatting.None) : string.Empty);
        }

        private static void Load() {
            // Loaded entries overwrite any entry with the same id that is already in the
            // dictionary, such as one that GetAbused created earlier.
            string saved = ClientOnlySaver.Instance.SmartHashtable.GetString("Abuseds", string.Empty);
            if (string.IsNullOrEmpty(saved)) {
                return;
            }

            // JObject.Parse throws on malformed text, and the cast below expects every value to be
            // a JSON object.
            JObject jObject = JObject.Parse(saved);
            foreach (KeyValuePair<string, JToken> item in jObject) {
                Abuseds[item.Key] = new Abused((JObject)item.Value);
            }
        }
    }
}
