/*
 * Runs the Loading coroutines of scene MonoBehaviours that implement ITreeLoaderReceiver in
 * ordered batches. Receivers are sorted by GetGroup, split into batches, and queued.
 * StartNextGroup dequeues a batch and starts each receiver's coroutine on that receiver, counting
 * running coroutines per group in _runners. When a coroutine finishes and every count is zero, the
 * next batch starts. Once the queue is empty, the static Complited event fires and IsDone turns
 * true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Zentenex.Architecture.UnityTreeLoader
{
    public class TreeLoader : InstanceBase<TreeLoader>, ILoaderWaiter
    {
        /// <summary>
        /// Holds the batch that is currently loading. It is set to null when the queue runs out.
        /// </summary>
        public MonoBehaviour[] CurrentBehaviours;

        /// <summary>
        /// When true, Initialize queues no batches, so StartNextGroup completes immediately.
        /// </summary>
        public bool IsLoadFromType;
        public bool InitOnAwake = true;

        private Dictionary<string, int> _runners = new Dictionary<string, int>();
        private Queue<List<ITreeLoaderReceiver>> _queue =  new Queue<List<ITreeLoaderReceiver>>();

        /// <summary>
        /// This flag is static and shared by every instance, and Init resets it.
        /// </summary>
        private static bool _allLoadComplite;

        public static event Action Complited;

        public override void Init()
        {
            _allLoadComplite = false;
            _runners = new Dictionary<string, int>();
            _queue = new Queue<List<ITreeLoaderReceiver>>();
            if (InitOnAwake)
            {
                Initialize();
            }
        }

        public void Initialize()
        {
             // FindObjectsOfType skips inactive objects by default, so receivers on inactive
             // objects are not loaded.
             var allBehaviours = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
            var allReceivers = new List<ITreeLoaderReceiver>();
            foreach (var item in allBehaviours)
            {
                var trr = item as ITreeLoaderReceiver;
                if (trr != null)
                {
                    allReceivers.Add(trr);
                }
            }

            if (IsLoadFromType)
            {
            }
            else
            {
                LoadByGroup(allReceivers.ToArray());
            }
            StartNextGroup();
        }

        /// <summary>
        /// Logs the full name of every nested type of each receiver. All always returns true, so
        /// every nested type is visited.
        /// </summary>
        private void LoadByType(ITreeLoaderReceiver[] allReceivers)
        {
            for (int i = 0; i < allReceivers.Length; i++)
            {
                var item = allReceivers[i];
                var itemt = item.GetType();
               var nest = itemt.GetNestedTypes();
                nest.All(x =>
                {
                    SyrinoLogger.Log(x.FullName);
                    return true;
                });
            }
        }

        /// <summary>
        /// Example: sorted groups [0,1,2,2] become the queued batches [0], [1] and [2,2]. Because
        /// curGroup starts at 0, all groups at or below zero share the first batch; for example, -1
        /// and 0 load together.
        /// </summary>
        private void LoadByGroup(ITreeLoaderReceiver[] allReceivers)
        {
            allReceivers =  allReceivers.OrderBy(x => x.GetGroup()).ToArray();
            var curGroup = 0;

            var currentList = new List<ITreeLoaderReceiver>();
            for (int i = 0; i < allReceivers.Length; i++)
            {
                var item = allReceivers[i];
                if (item.GetGroup() > curGroup)
                {
                    if (currentList.Count > 0) _queue.Enqueue(currentList);
                    currentList = new List<ITreeLoaderReceiver>();
                    currentList.Add(item);
                    curGroup = item.GetGroup();
                }
                else
                {
                    currentList.Add(item);
                }
            }
            if (currentList.Count > 0) _queue.Enqueue(currentList);
        }

        /// <summary>
        /// The received batch is started without waiting between its members, so all of them load
        /// in parallel.
        /// </summary>
        private void StartNextGroup()
        {
            if (_queue.Count == 0)
            {
                CurrentBehaviours = null;
                OnComplited();
            }
            else
            {
                var item = _queue.Dequeue();
                CurrentBehaviours = new MonoBehaviour[item.Count];
                int i = 0;
                foreach (var loader in item)
                {
                    var loaderMono = loader as MonoBehaviour;
                    // The group number's text is the key in _runners, for example "2".
                    ParallelCoroutinesGroup(loader.Loading(), loaderMono, loader.GetGroup().ToString());
                    CurrentBehaviours[i] = loaderMono;
                    i++;
                }
            }
        }

        /// <summary>
        /// The count is raised before the coroutine starts, so it already includes this loader when
        /// DoParallel later lowers it.
        /// </summary>
        private void ParallelCoroutinesGroup(IEnumerator coroutine, MonoBehaviour parent, string groupName)
        {
            if (!_runners.ContainsKey(groupName)) _runners.Add(groupName, 0);

            _runners[groupName]++;

            parent.StartCoroutine(DoParallel(coroutine, parent, groupName));
        }

        /// <summary>
        /// Waits for the receiver's coroutine and then lowers its group's count. The next batch
        /// starts only when the counts of all groups, not just this group, are zero.
        /// </summary>
        private IEnumerator DoParallel(IEnumerator coroutine, MonoBehaviour parent, string groupName)
        {
            yield return parent.StartCoroutine(coroutine);
            _runners[groupName]--;
            if (_runners.Values.All(x => x <= 0))
            {
                StartNextGroup();
            }
        }

        /// <summary>
        /// Returns true while any coroutine counted under that group name is still running.
        /// </summary>
        public bool GroupProcessing(string groupName)
        {
            return _runners.ContainsKey(groupName) && _runners[groupName] > 0;
        }

        /// <summary>
        /// Handlers run before _allLoadComplite is set, so IsDone returns false inside a Complited
        /// handler.
        /// </summary>
        private static void OnComplited()
        {
            if (Complited != null) Complited();
            _allLoadComplite = true;
        }

        public bool IsDone()
        {
            return _allLoadComplite;
        }

        /// <summary>
        /// Drops the pending batches. The running batch still finishes, after which StartNextGroup
        /// finds an empty queue and completes.
        /// </summary>
        internal void ClearNext()
        {
            _queue.Clear();
        }
    }
}
