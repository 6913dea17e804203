/*
 * Creates dialog windows from prefabs loaded out of Resources and keeps track of the live ones.
 * Init collects every prefab under DialogsWindows that has an IDialog component. Create finds the
 * prefab whose CurrentType matches the requested type, instantiates it under a scene object and
 * appends it to a per-layer list; adding a dialog disables the GraphicRaycaster of the dialog
 * below it in that layer. OnDestroyDialog and DestroyDialog undo that bookkeeping and hand input
 * back to the dialog underneath. Requests whose condition is false are queued and retried from
 * FixedUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.DialogsManager.Base;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Zentenex.Modules.DialogsManager
{
    public class DialogsManager : InstanceBase<DialogsManager>
    {
        /// <summary>
        /// Static, so the layer lists are shared by every manager instance and survive scene loads,
        /// which is why Create prunes destroyed entries. Keys are LayerCanvas values, and each list
        /// runs oldest to newest with the newest last. Layer -1 starts with an empty list.
        /// </summary>
        private static readonly Dictionary<int, LinkedList<IDialog>> ActivesDialog = new Dictionary<int, LinkedList<IDialog>>
        {
            {-1, new LinkedList<IDialog>()},
        };
        /// <summary>
        /// Prefab components found by Init; Find searches these and never the instances.
        /// </summary>
        private List<IDialog> _dialogs;
        /// <summary>
        /// Names of dialogs that were created and not yet reported destroyed. The same name can
        /// appear more than once, and each removal takes out only the first match.
        /// </summary>
        private LinkedList<string> _dialogsCreatedNames;
        [field: NonSerialized] private bool _compliteLoaded;
        public string DefPath = "MainCanvas/MainPanel";
        /// <summary>
        /// Raised by one on every Create, and lowered by one only when OnDestroyDialog finds the
        /// dialog's name in the created list.
        /// </summary>
        public int CountDialogsCreate { get; private set; } = 0;

        public event Action<IDialog> DialogCreated;
        public event Action<IDialog> DialogDestroyd;

        /// <summary>
        /// Сообщает менеджеру диалог закрылся, поэтому нужно запустить отслеживания объектов находящихся под окном.
        /// </summary>
        public void OnDestroyDialog(IDialog dialog)
        {
            // A dialog whose layer has no list skips straight to the name bookkeeping.
            // LinkedList.Remove drops only the first node holding this dialog.
            if (ActivesDialog.ContainsKey(dialog.LayerCanvas))
            {
                ActivesDialog[dialog.LayerCanvas].Remove(dialog);

                // The new last entry is the dialog now on top of this layer. Re-enabling its
                // raycaster lets it take input again, reversing the disable done in Create.
                if (ActivesDialog[dialog.LayerCanvas].Count != 0 && ActivesDialog[dialog.LayerCanvas].Last.Value != null && ActivesDialog[dialog.LayerCanvas].Last.Value.GraphicRaycaster != null)
                {
                    ActivesDialog[dialog.LayerCanvas].Last.Value.GraphicRaycaster.enabled = true;
                }
            }

            if (_dialogsCreatedNames.Contains(dialog.name))
            {
                _dialogsCreatedNames.Remove(dialog.name);
                CountDialogsCreate--;
            }

            // Fires even when the dialog was found in neither collection.
            DialogDestroyd?.Invoke(dialog);
        }

        /// <summary>
        /// Проверка создан ли хоть один диалог
        /// </summary>
        public bool IsEmpty()
        {
            return (_dialogsCreatedNames.Count == 0);
        }

        /// <summary>
        /// Проверяет, создан ли диалог под названием
        /// </summary>
        public bool IsCreated(string nameDialog)
        {
            return _dialogsCreatedNames.Contains(nameDialog);
        }

        /// <summary>
        /// Уничтожить указанный диалог
        /// </summary>
        public bool DestroyDialog(string nameDialog)
        {
            // The name check only gates the search; a recorded name with no live dialog behind it
            // still returns false.
            var isCreate = IsCreated(nameDialog);
            if (isCreate)
            {
                IDialog dialog = null;
                foreach (var list in ActivesDialog.Values)
                {
                    // The break below leaves only this inner loop. If several layers hold a live
                    // dialog with the name, the one found in the last layer enumerated wins.
                    for (var node = list.First; node != null; node = node.Next)
                    {
                        var dialogUnit = node.Value;
                        if (!dialogUnit.IsDestroyed && dialogUnit.name.Equals(nameDialog))
                        {
                            dialog = node.Value;
                            break;
                        }
                    }
                }

                if(dialog != null)
                {
                    OnDestroyDialog(dialog);
                    dialog.Close();
                }
                return dialog != null;
            }

            return false;
        }
        
        /// <summary>
        /// Resets the created-name list and rebuilds the prefab list from Resources/DialogsWindows.
        /// Calling it again therefore forgets names recorded earlier, while ActivesDialog, being
        /// static, keeps its entries.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _dialogsCreatedNames = new LinkedList<string>();
            _dialogs = new List<IDialog>();
            
            var loadedPrefabs = Resources.LoadAll<GameObject>("DialogsWindows");
            foreach (var act in loadedPrefabs)
            {
                // Prefabs without a component implementing IDialog are skipped without any
                // message.
                if (act.GetComponent(typeof(IDialog)) is IDialog newdialog)
                {
                    _dialogs.Add(newdialog);
                }
            }

            _compliteLoaded = true;
        }
        
        /// <summary>
        /// Instantiates the prefab registered for typeView and registers the copy. nameDialog
        /// renames the instance, and parent is a path for GameObject.Find that falls back to
        /// DefPath. Throws if no prefab's CurrentType equals typeView.
        /// </summary>
        private IDialog Create(Type typeView, string nameDialog = null, string parent = null)
        {
            // Lazy loading lets Create run even if Init was never called explicitly.
            if (!_compliteLoaded)
            {
                Init();
            }

            var dialogUnit = (MonoBehaviour) Find(typeView);
            var viewBase = (IDialog)dialogUnit;

            if (_dialogsCreatedNames == null)
            {
                throw new NullReferenceException("DialogsManager:: Create() _dialogsCreatedNames == null");
            }
            
            var go = Instantiate(dialogUnit.gameObject);
            if (nameDialog == null)
            {
                // Without a name, the recorded name is whatever Unity gave the copy, normally the
                // prefab name followed by (Clone). IsCreated and DestroyDialog must then be called
                // with that string.
                _dialogsCreatedNames.AddLast(go.name);
            }
            else
            {
                go.name = nameDialog;
                _dialogsCreatedNames.AddLast(nameDialog);
            }

            var path = parent ?? DefPath;
            if(path == null)
            {
                throw new NullReferenceException("DialogsManager:: Create() path == null");
            }
            
            var goTransform = go.transform;
            // GameObject.Find returns null when no active object matches the path. The dialog is
            // then left at the scene root with no error.
            var parentPanel = GameObject.Find(path);
            if (parentPanel != null)
            {
                goTransform.SetParent(parentPanel.transform, false);
            }

            // The component is fetched from the new copy, while the layer key below is read from
            // the prefab.
            var dialogView = (IDialog)go.GetComponent(typeView);
            if (ActivesDialog == null)
            {
                throw new NullReferenceException("DialogsManager:: Create() ActivesDialog == null");
            }
            
            if (!ActivesDialog.ContainsKey(viewBase.LayerCanvas))
            {
                var list = new LinkedList<IDialog>();
                ActivesDialog[viewBase.LayerCanvas] = list;
            }

            var dialogActiveList = ActivesDialog[viewBase.LayerCanvas];
                                        
            if (dialogActiveList == null)
            {
                throw new NullReferenceException("DialogsManager:: Create() dialogActiveList == null");
            }

            //Удаляем все null, которые могли возникнуть после смены сцены при потере ссылок на объекты
            if (dialogActiveList.Count != 0)
            {
                var node = dialogActiveList.Last;
                // Pops trailing destroyed entries until a live one or an empty list remains;
                // IsDestroy catches destroyed objects.
                while (dialogActiveList.Count > 0 && (node == null || IsDestroy(node.Value)))
                {
                    // Example: a list [A, B destroyed, C destroyed] loses C, then B, and stops at
                    // A, whose raycaster is then disabled.
                    dialogActiveList.RemoveLast();
                    if (dialogActiveList.Count > 0)
                    {
                        node = dialogActiveList.Last;
                    }
                }

                // When pruning empties the list, node still points at the last removed, destroyed
                // entry, and this check skips it.
                if (node != null && !IsDestroy(node.Value))
                {
                    var raycaster = node.Value.GraphicRaycaster;
                    if (raycaster != null)
                    {
                        raycaster.enabled = false;
                    }
                }
            }

            // The new dialog goes last, becoming the top of its layer, and keeps its own raycaster
            // state.
            dialogActiveList.AddLast(dialogView);
            CountDialogsCreate++;
            DialogCreated?.Invoke(dialogView);
            return dialogView;
        }

        /// <summary>
        /// Typed wrapper that accepts any IDialog type rather than only DialogView subclasses.
        /// </summary>
        public T ConstructDialog<T>(string nameDialog = null, string parent = null) where T : IDialog
        {
            return (T) Create(typeof(T), nameDialog, parent);
        }

        /// <summary>
        /// Создание диалога по классу
        /// </summary>
        public TViewBase Create<TViewBase, TModelView>(string nameDialog = null, string parent = null) 
            where TViewBase : DialogView<TModelView> 
            where TModelView : DialogModelView
        {
            return (TViewBase)Create(typeof(TViewBase), nameDialog, parent);;
        }
        
        /// <summary>
        /// Shorthand for dialogs whose model view is the plain DialogModelView.
        /// </summary>
        public TViewBase Create<TViewBase>(string nameDialog = null, string parent = null) 
            where TViewBase : DialogView<DialogModelView>
        {
            return Create<TViewBase, DialogModelView>(nameDialog, parent);
        }
        
        /// <summary>
        /// Static queue of deferred requests. QueryDialogs keeps conditions in arrival order, and
        /// QueryFastLinks maps each condition to its pending requests. Delegates act as keys by
        /// delegate equality, so two requests share an entry only when their conditions are equal
        /// delegates with the same method and target.
        /// </summary>
        private static readonly Dictionary<Func<bool>, List<DialogData>> QueryFastLinks = new Dictionary<Func<bool>, List<DialogData>>();
        private static readonly LinkedList<Func<bool>> QueryDialogs = new LinkedList<Func<bool>>();

        /// <summary>
        /// Everything Create needs for a deferred request, plus the callback that receives the
        /// created dialog.
        /// </summary>
        public struct DialogData {
            public readonly Action<IDialog> OnCreate;
            public readonly string NameDialog;
            public readonly string ParentContent;
            public readonly Type TypeDialog;

            public DialogData(Action<IDialog> onCreate, Type typeDialog, string nameDialog = null, string parantContent = null)
            {
                OnCreate = onCreate;
                NameDialog = nameDialog;
                ParentContent = parantContent;
                TypeDialog = typeDialog;
            }
        }
        #region Dialogs
        public static class DialogsNames {
            public const string ErrorInternetNotFound = "DialogInternetNotFound";
        }
        #endregion

        /// <summary>
        /// A condition that is already true creates the dialog at once; otherwise the request is
        /// stored and FixedUpdate retries it. The condition is first evaluated outside the lock.
        /// </summary>
        public void CreateDialogWithCondition(Func<bool> condition, DialogData data)        
        {
            if (condition.Invoke())
            {
                CreateDialog(data);
            }
            else
            {
                lock (QueryFastLinks)
                {
                    if (!QueryFastLinks.ContainsKey(condition))
                    {
                        QueryFastLinks[condition] = new List<DialogData>();
                    }

                    // A condition goes into QueryDialogs only when its list is empty, so it is
                    // listed once while requests are pending. After TestConditions clears the
                    // list, the key stays in the dictionary and the next request enqueues the
                    // condition again.
                    if (QueryFastLinks[condition].Count == 0)
                    {
                        QueryDialogs.AddLast(condition);
                    }

                    QueryFastLinks[condition].Add(data);
                }

            }
            
            
        }

        /// <summary>
        /// Creates the dialog and passes it straight to OnCreate. Queued requests with no callback
        /// are filtered out earlier, in TestConditions.
        /// </summary>
        private void CreateDialog(DialogData data)
        {
            var unit = Create(data.TypeDialog, data.NameDialog, data.ParentContent);
            data.OnCreate.Invoke(unit);
        }

        /// <summary>
        /// Walks the queued conditions. A condition that returns true is unlinked, and its pending
        /// requests are created in arrival order, skipping any without a callback; its list is then
        /// emptied. A null condition is unlinked.
        /// </summary>
        private void TestConditions()
        {
            for (var v = QueryDialogs.First; v != null; v = v.Next)
            {
                var propertyConditionsType = v.Value;

                if (propertyConditionsType != null)
                {
                    if (propertyConditionsType.Invoke())
                    {
                        QueryDialogs.Remove(v);
                        if (QueryFastLinks.ContainsKey(propertyConditionsType))
                        {
                            foreach (var data in QueryFastLinks[propertyConditionsType])
                            {
                                if (data.OnCreate == null)
                                {
                                    continue;
                                }

                                CreateDialog(data);
                            }

                            QueryFastLinks[propertyConditionsType].Clear();
                        }
                        else
                        {
                            Helper.SyrinoLogger.LogError("DialogsManager:: TestConditions() Всё плохо.");
                        }
                    }
                }
                else
                {
                    QueryDialogs.Remove(v);
                }
            }
        }

        /// <summary>
        /// Checks the queued conditions once per physics step, under the same lock that
        /// CreateDialogWithCondition takes while queueing.
        /// </summary>
        private void FixedUpdate()
        {
            lock (QueryFastLinks)
            {
                TestConditions();
            }
        }

        /// <summary>
        /// Exact type match on CurrentType, so a request for a subclass does not match a base-class
        /// prefab. The first match in load order wins.
        /// </summary>
        private object Find(Type dialogType)
        {
            if (_dialogs == null)
            {
                throw new Exception("Not set Dialogs windows");
            }

            foreach (var dialog in _dialogs)
            {
                if (dialog.CurrentType == dialogType)
                {
                    return dialog;
                }
            }

            throw new Exception("Dialog window not found: " + dialogType.Name);
        }

        /// <summary>
        /// == null catches a missing reference, while Equals(null) also reports a Unity object that
        /// has been destroyed but is still referenced.
        /// </summary>
        private static bool IsDestroy(IDialog dialog)
        {
            return dialog == null || dialog.Equals(null);
        }

        /// <summary>
        /// Returns the first live dialog with that name, searching layers in dictionary order, or
        /// null if none matches.
        /// </summary>
        public object FindActiveDialogByName(string dialogName)
        {
            foreach (var list in ActivesDialog)
            {
                foreach (var actDialog in list.Value)
                {
                    if (!IsDestroy(actDialog) && actDialog.name.Equals(dialogName))
                    {
                        return actDialog;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the whole list stored under sortingOrder to the key value. Any list already under
        /// value is replaced, and nothing happens if sortingOrder has no list. The dialogs' own
        /// LayerCanvas values are not changed here.
        /// </summary>
        public void ChangeMyLayer(int sortingOrder, int value)
        {
            if (ActivesDialog != null && ActivesDialog.ContainsKey(sortingOrder))
            {
                var list = ActivesDialog[sortingOrder];
                ActivesDialog.Remove(sortingOrder);
                ActivesDialog[value] = list;
            }
        }
    }
}
