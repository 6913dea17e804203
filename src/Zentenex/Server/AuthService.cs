/*
 * Holds the access and refresh tokens for server calls and the user data the server returns.
 * Refresh marks the token invalid, raises onRefrash with false and posts both tokens; the response
 * reaches OnAuth, which keeps the old refresh token unless a new one arrives and hands both to
 * Init. Init stores them, marks the token valid again and tells SyrinoAuth the connection is
 * complete. The nested ConnectServices keeps the last user data statically and exposes the
 * nickname, id, linked services and typed server values read from it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Zentenex.Server
{
    public class AuthService
    {
        public AuthService()
        {
        }

        /// <summary>
        /// Raised by SetPause with the new validity flag: false when a refresh starts, true when
        /// new tokens are stored.
        /// </summary>
        public static event Action<bool> onRefrash;

        /// <summary>
        /// Ключ доступа
        /// Устанавливается при авторизации, перезапись его (без авторизации, и функции Init) приведет к неработоспособности сервера
        /// </summary>
        public string AccessToken { get; protected set; }
        
        /// <summary>
        /// Ключ для обновления ключа доступа
        /// Устанавливается при авторизации, перезапись его (без авторизации, и функции Init) приведет к неработоспособности сервера
        /// </summary>
        public string RefreshToken { get; protected set; }
        
        public bool isCorrectAccessToken { get; private set; }
        public bool isAuth
        {
            // True only when a token is set and no refresh is pending; Refresh makes it false
            // until Init runs.
            get { return AccessToken != null && isCorrectAccessToken; }
        }

        public void Refresh()
        {
            // Pausing first keeps isAuth false while the request runs; only OnAuth and then Init
            // end the pause.
            SetPause(true);
            var url = SyrinoAuth.ZentenexUrl.FullPathToApi + "auth/refresh/";
            SyrinoAuth.CallRequest(SyrinoAuth.ID_Requsts.Refresh, url, false, false, SyrinoAuth.TypeRequest.POST,
                new Dictionary<string, string>() {{"access", AccessToken}, {"refresh", RefreshToken}}, OnAuth, null);
        }

        public virtual void OnAuth(JObject data)
        {
            // Only the refresh token falls back to the stored value; the access field is always
            // read from the response.
            var refreshToken = RefreshToken;
            if (data["refresh"] != null)
            {
                refreshToken = data["refresh"].ToString();
            }

            if (UnityEngine.Debug.isDebugBuild)
            {
                // The log uses a deep copy with both tokens removed, so tokens stay out of the log
                // while the original data still holds them for Init below.
                var logData = (JObject) data.DeepClone();
                logData.Remove("access");
                logData.Remove("refresh");
                SyrinoLogger.Log("BaseAuthService:: OnAuth: " + logData.ToString().Replace('\n', ' '));
            }


            Init(data["access"].ToString(), refreshToken);
        }

        public virtual void Init(JObject data)
        {
            // Initial authorization data takes the same path as a refresh response.
            OnAuth(data);
        }

        public void Init(string accessToken, string refreshToken, Action onFailed = null)
        {
            // Tokens are stored before SetPause(false) raises onRefrash, so listeners already see
            // the new token, and before CompliteConnect receives onFailed.
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            SetPause(false);
            InstanceBase<SyrinoAuth>.Instance.CompliteConnect(onFailed);
        }

        public void SetPause(bool value)
        {
            // A true argument means paused, so the validity flag is its inverse.
            isCorrectAccessToken = !value;
            if (onRefrash != null)
            {
                onRefrash(isCorrectAccessToken);
            }
        }

        public void ClearToken()
        {
            // Empties both tokens without touching the validity flag.
            AccessToken = string.Empty;
            RefreshToken = string.Empty;
        }

        /// <summary>
        /// Запрос данных и состояния игрока
        /// </summary>
        public static class ConnectServices
        {
            /// <summary>
            /// Например: google, facebook
            /// </summary>
            public enum Services
            {
                Google,
                Facebook
            };

            /// <summary>
            /// UpdateValues maps the server's anonymous username to this local placeholder
            /// nickname.
            /// </summary>
            public const string AnonimNickName = "EMPTY_NICKNAME";
            public const string AnonimServerName = "anonymous";

            /// <summary>
            /// Last user data passed to Init; the GetServerValue methods read from its state
            /// object.
            /// </summary>
            private static JObject _lastUserData;

            public static event Action<JObject> OnCompliteGetUserData;

            /// <summary>
            /// Init sets both services; GetService adds false for a service queried before that.
            /// </summary>
            private static readonly Dictionary<Services, bool> _connectedDic;

            private static readonly string[] _authServicesString;

            public static string NickName { get; set; }
            
            /// <summary>
            /// Id пользователя, Guid
            /// </summary>
            public static string Id { get; private set; }

            /// <summary>
            /// Reset at the start of each Init and set only when the data has both success and
            /// state fields, whatever their values.
            /// </summary>
            public static bool SuccessResult;

            static ConnectServices()
            {
                // Names follow declaration order, Google then Facebook, and the dictionary is
                // sized to their count.
                _authServicesString = Enum.GetNames(typeof(Services));
                _connectedDic = new Dictionary<Services, bool>(_authServicesString.Length);
                NickName = AnonimNickName;
            }

            public static void UpdateValues(JObject data)
            {
                // A missing username leaves NickName unchanged.
                if (data["username"] != null)
                {
                    var nickName = data["username"].ToString();
                    NickName = nickName == AnonimServerName ? AnonimNickName : nickName;
                }
            }

            public static void Init(Newtonsoft.Json.Linq.JObject userData)
            {
                SuccessResult = false;
                if (userData["zentenex"] != null)
                {
                    UpdateValues(userData["zentenex"] as Newtonsoft.Json.Linq.JObject);
                }

                if (NickName == null)
                {
                    NickName = AnonimNickName;
                }

                if (userData["id"] != null)
                {
                    Id = userData["id"].ToString();
                }

                // Linking is judged by key presence only, e.g. a google field with any value
                // counts as linked.
                _connectedDic[Services.Google] = userData["google"] != null;
                _connectedDic[Services.Facebook] = userData["facebook"] != null;
                _lastUserData = userData;


                // serverTime is looked for only when success and state are present; a missing one
                // is logged, an unparsable one is skipped without a message, and either way
                // SuccessResult becomes true.
                if (_lastUserData["success"] != null && _lastUserData["state"] != null)
                {
                    if (_lastUserData["state"]["serverTime"] != null)
                    {
                        double dTimeValue;
                        if (double.TryParse(_lastUserData["state"]["serverTime"].ToString(), out dTimeValue))
                        {
                            Timer.SetServerTime(dTimeValue);
                        }
                    }
                    else
                    {
                        SyrinoLogger.LogError("serverTime not found");
                    }


                    SuccessResult = true;
                }

                // Fires on every Init, whether or not SuccessResult was set.
                if (OnCompliteGetUserData != null)
                {
                    OnCompliteGetUserData(userData);
                }
            }

            /// <summary>
            /// Falls back to def when the value is missing or does not parse as int, e.g. "42"
            /// gives 42 but "4.2" gives def; the long default is cast to int.
            /// </summary>
            public static int GetServerValueInt(string key, long def)
            {
                int value;
                if ((_lastUserData != null && _lastUserData["state"] != null && _lastUserData["state"]["intDict"][key] != null))
                {
                    if (int.TryParse(_lastUserData["state"]["intDict"][key].ToString(), out value))
                    {
                        return value;
                    }
                }

                return (int) def;
            }

            /// <summary>
            /// No parsing here: any value under the key is returned as its string form.
            /// </summary>
            public static string GetServerValueString(string key, string def)
            {
                string value;
                if ((_lastUserData != null && _lastUserData["state"] != null &&
                     _lastUserData["state"]["stringDict"][key] != null))
                {
                    value = _lastUserData["state"]["stringDict"][key].ToString();
                    return value;
                }

                return def;
            }

            /// <summary>
            /// Same fallback as the int version, returning def for a missing or unparsable value.
            /// </summary>
            public static double GetServerValueDouble(string key, double def)
            {
                double value;
                if ((_lastUserData != null && _lastUserData["state"] != null && _lastUserData["state"]["doubleDict"][key] != null))
                {
                    if (double.TryParse(_lastUserData["state"]["doubleDict"][key].ToString(), out value))
                    {
                        return value;
                    }
                }

                return def;
            }

            public static String[] GetAllServices()
            {
                // Returns the shared array itself, so writing into it changes what later callers
                // get.
                return _authServicesString;
            }

            public static bool GetService(Services service)
            {
                // An unknown service is stored as false, so the answer stays false until Init
                // records it.
                if (!_connectedDic.ContainsKey(service))
                {
                    _connectedDic.Add(service, false);
                }

                return _connectedDic[service];
            }
        } //ConnectServices
    } //AuthService
}
