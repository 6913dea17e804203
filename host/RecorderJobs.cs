using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using Assets.Scripts.Config;
using Assets.Scripts.Services;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Zentenex.Architecture.BaseClasses;

namespace Host
{
    /// <summary>
    /// Job 10 (`--job replay`): a game at an online table (the online job's steps) recorded by the recorder, the record
    /// written to a file and posted to the settings' GameRecordUri (a loopback listener here), then replayed at the table
    /// from that file (GameRecorder.ReadyToTestGame) into the table's model; the report plays the table's record-sending
    /// banner (SystemMessages). A last line "job replay done: ...".
    /// </summary>
    public static class RecorderJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "replay" || !OnlineJobs.Select("online", options))
                return false;
            options.AfterLobby = new Replay(options.AfterLobby, options.Report).Step;
            return true;
        }

        private sealed class Replay
        {
            private readonly Func<BootResult, bool> _online;
            private readonly Action<string> _report;
            private readonly Dictionary<string, int> _replayed = new Dictionary<string, int>();
            private LoopbackListener _posts;
            private int _frame, _at;
            private string _step = "online", _file, _banner = "never shown";
            private JObject _record;

            public Replay(Func<BootResult, bool> online, Action<string> report)
            {
                _online = online;
                _report = report;
            }

            public bool Step(BootResult boot)
            {
                _frame++;
                if (_step != "online")
                    Banner();
                switch (_step)
                {
                    case "online" when _posts == null:
                        _posts = new LoopbackListener(InstanceBase<ConfigManager>.Instance.LocalConfigs.GameRecordUri, "game record", Post, "{\"success\":true}");
                        break;
                    // The player reports an error at the table (the table's report button), as the game runs.
                    case "online" when GameRecorder.IsRecord && MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted
                                      && Recorded("ElementMoved") >= 2 && ReportButton() is GameObject button:
                        _report($"user: presses the table's error report button ({Recorded(null)} messages recorded)");
                        User.Tap(button);
                        _step = "pause";
                        _at = _frame;
                        break;
                    // The game goes to the background and back: the recorder writes its record with the report.
                    case "pause" when _frame - _at > 30:
                        _report("system: the game goes to the background and back");
                        Pause(true);
                        Pause(false);
                        var dir = Path.Combine(Application.persistentDataPath, "tmp");
                        var file = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json").FirstOrDefault() : null;
                        _file = file == null ? null : "tmp/" + Path.GetFileNameWithoutExtension(file);
                        _record = file == null ? null : JObject.Parse(File.ReadAllText(file));
                        _step = "played";
                        break;
                }
                if (_step == "online" || _step == "pause" || _step == "played")
                {
                    if (_online(boot))
                        return true;
                    _step = "posted";
                    _at = _frame;
                }
                switch (_step)
                {
                    case "posted" when _file != null && _posts.Received.Count > 0:
                        _report($"user: replays the record {_file} at the table");
                        Listen();
                        GameRecorder.ReadyToTestGame(_file);
                        _step = "replay";
                        _at = _frame;
                        break;
                    case "replay" when _frame - _at > 60 && !GameRecorder.IsPlayingRecordedGame:
                        var recorded = ((JArray)_record["Game"]).Select(m => (string)m["Response"]["MessageType"]).ToList();
                        _report($"job replay done: record written to {_file}, {recorded.Count} messages, exceptions {Exceptions(_record)}; record-sending banner {_banner}; posted {string.Join(", ", _posts.Received)}; " +
                                $"replayed into the table's model: {string.Join(", ", Listened.Select(t => $"{t} {(_replayed.TryGetValue(t, out var n) ? n : 0)} of {recorded.Count(m => m == t)}"))}");
                        _posts.Dispose();
                        return false;
                }
                if (_frame < 60 * 100)
                    return true;
                _report($"job replay failed at step {_step}: file {_file ?? "none"}, posts {_posts?.Received.Count}, scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, screen {Screens.Current()}");
                _posts?.Dispose();
                return false;
            }

            /// <summary>The table's record-sending banner (SystemMessages' fade) as the report plays it: shown, then hidden again.</summary>
            private void Banner()
            {
                var messages = Assets.Scripts.UI.Messages.SystemMessages.SystemMessages.Instance;
                var fade = messages == null ? null : Hands.Field<DG.Tweening.DOTweenAnimation>(messages, "_gameRecordMessagesAnimator");
                var alpha = fade == null ? 0 : ((CanvasGroup)fade.target).alpha;
                if (alpha >= 1 && _banner == "never shown")
                    _banner = "shown";
                else if (alpha <= 0 && _banner == "shown")
                    _banner = "shown, then hidden";
            }

            /// <summary>The recorder's messages so far (of that type, or all).</summary>
            private static int Recorded(string type)
            {
                var game = (JArray)GameRecorder.GetCurrentLog(out _, out _)?["Game"];
                return game == null ? 0 : game.Count(m => type == null || (string)m["Response"]["MessageType"] == type);
            }

            /// <summary>The table model's callbacks counted during the replay (each named as the message that raises it).</summary>
            private static readonly string[] Listened = { "TableSetupFinished", "ElementMoved" };

            private void Listen()
            {
                var model = MultiplayerModel.Instance;
                foreach (var type in Listened)
                    model.AddCallback(type, e => _replayed[type] = _replayed.TryGetValue(type, out var n) ? n + 1 : 1, false);
            }

            /// <summary>
            /// The table's error report button (ErrorReportComponent, its click calling OnSendReport) in the shown game view,
            /// as the view's prefab holds it (no asset here): the host adds it once.
            /// </summary>
            private GameObject ReportButton()
            {
                var view = NavigationController.Instance.GetViews().FirstOrDefault(v => v != null && v.MapName == "GameActivity" && v.ViewState == UIView.State.Shown);
                if (view == null)
                    return null;
                var type = typeof(GameRecorder).Assembly.GetType("Assets.Scripts.GameTableUI.Components.ErrorReportComponent");
                var existing = view.GetComponentInChildren(type, true);
                if (existing != null)
                    return existing.gameObject;
                var go = new GameObject("ErrorReportButton");
                go.SetActive(false);
                go.transform.SetParent(view.transform, false);
                var foreground = new GameObject("Foreground");
                foreground.transform.SetParent(go.transform, false);
                var report = go.AddComponent(type);
                type.GetField("_foreground", Members).SetValue(report, foreground.transform);
                go.AddComponent<Image>();
                go.AddComponent<Button>().onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), report, "OnSendReport"));
                go.SetActive(true);
                return go;
            }

            /// <summary>The system pauses (true) or resumes (false) the game, as the engine tells its scripts.</summary>
            private static void Pause(bool pause)
            {
                typeof(Application).Assembly.GetType("UnityEngine.Engine").GetMethod("Broadcast", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "OnApplicationPause", pause });
            }
        }

        private static string Exceptions(JObject log)
        {
            return string.Join(" ", ((JArray)log["exceptions"]).Select(e => e["type"] + " " + e["reason"]));
        }

        /// <summary>The game record server's part for the job: what a posted record log carries.</summary>
        private static string Post(System.Net.HttpListenerContext context, byte[] posted)
        {
            var body = JObject.Parse(System.Text.Encoding.UTF8.GetString(posted));
            var log = JObject.Parse((string)body["logString"]);
            return $"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} ({context.Request.ContentType}): player {body["playerId"]}, " +
                   $"{((JArray)log["Game"]).Count} messages, exceptions {Exceptions(log)}";
        }
    }
}
