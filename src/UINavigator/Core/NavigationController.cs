/*
 * Keeps a single persistent instance that runs navigation as a queue of commands, one at a time,
 * from Update. Show and Hide put a PrepareCommand at the front of the queue. When that command
 * runs, it asks the command factory for the real command based on the current state and appends
 * it, or prepends it for an immediate show. ExecuteCommand runs a command through the coroutine
 * executor, removes it, and re-appends it if the command asked to run again. The view list is
 * shared with the commands, and it is pruned of destroyed and pooled views when the active scene
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.Helpers;
using UINavigator.Core.Helpers.Coroutine;
using UINavigator.Core.Helpers.Extensions;
using UINavigator.Core.NavigateCommands;
using UINavigator.Core.NavigationMap;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ILogger = UINavigator.Core.Helpers.ILogger;

namespace UINavigator.Core
{
    public class NavigationController : MonoBehaviour, ICoroutineExecutor
    {
        /// <summary>
        /// Initialize lasts until Start; ExecutingCommand stops Update from starting another
        /// command.
        /// </summary>
        public enum ExecuteState
        {
            Initialize,
            ReadyToExectuteCommand,
            ExecutingCommand
        }

        private static NavigationController _instance;
        private EventSystem _eventSystem;

        /// <summary>
        /// The front node is the current view; ShowCommand adds views at the front and changes this
        /// list directly.
        /// </summary>
        private LinkedList<UIView> _views;
        /// <summary>
        /// The head is the next command to run; Update only ever inspects the head.
        /// </summary>
        private LinkedList<INavigateCommand> _commands;

        private INavigateCommandFactory _navigateCommandFactory;
        private INavigationMapParser _mapParser;

        private ILogger _logger;
        private ICoroutineExecutor _coroutineExecutor;


        /// <summary>
        /// The Equals(null) check also catches a destroyed Unity object, which compares equal to
        /// null.
        /// </summary>
        public static bool IsInitialized => _instance != null && !_instance.Equals(null);
        public static NavigationController Instance => _instance;

        internal static ICoroutineWrapper ExecuteCoroutine(IEnumerator routine) =>
            Instance.CoroutineExecutor.ExecuteCoroutine(routine);

        public ExecuteState State { get; private set; }
        /// <summary>
        /// Null when no view has been shown yet.
        /// </summary>
        public UIView CurrentView => _views.First == null ? null : _views.First.Value;

        public INavigateCommandFactory NavigateCommandFactory
        {
            // Reading this property creates the default factory, after which the setter throws, so
            // a custom factory must be assigned before any read.
            get { return _navigateCommandFactory ?? (_navigateCommandFactory = new NavigateCommandFactory()); }
            set
            {
                if (_navigateCommandFactory != null)
                    throw new InvalidOperationException("Navigation Factory was already defined");
                _navigateCommandFactory = value;
            }
        }


        /// <summary>
        /// Has no default, so it must be assigned before AttachNavigationMap is called.
        /// </summary>
        public INavigationMapParser NavigationMapParser
        {
            get { return _mapParser; }
            set
            {
                if (_mapParser != null)
                    throw new InvalidOperationException("Navigation Map Parse was already defined");
                _mapParser = value;
            }
        }


        public ILogger Logger
        {
            get { return _logger ?? (_logger = new DebugLogger()); }
            set { _logger = value; }
        }


        public ICoroutineExecutor CoroutineExecutor
        {
            // Defaults to this controller once read; as with the factory, a custom executor must
            // be set before the first read.
            get { return _coroutineExecutor ?? (_coroutineExecutor = this); }
            set
            {
                if (_coroutineExecutor != null)
                    throw new InvalidOperationException("Coroutine executor was already defined");
                _coroutineExecutor = value;
            }
        }


        internal LinkedList<INavigateCommand> Commands => _commands;

        public event Action ViewChanged;

        /// <summary>
        /// The first instance becomes the singleton; any later one destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (_instance == null || _instance.Equals(null))
                _instance = this;
            else if (_instance != this)
                Destroy(gameObject);

            // Created here, so GetViews and GetCommands yield nothing if called before Awake.
            _commands = new LinkedList<INavigateCommand>();
            _views = new LinkedList<UIView>();
            
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Commands queued before Start wait here, because Update requires
            // ReadyToExectuteCommand.
            State = ExecuteState.ReadyToExectuteCommand;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        public IEnumerable<UIView> GetViews()
        {
            if(_views == null)
                yield break;
            foreach (var uiView in _views)
            {
                yield return uiView;
            }
        }

        public IEnumerator<INavigateCommand> GetCommands()
        {
            if(_commands == null)
                yield break;
            foreach (var command in _commands)
            {
                yield return command;
            }
        }

        /// <summary>
        /// nextNode is read before removal so the walk survives unlinking the current node. Views
        /// destroyed with the old scene or parked on the "Pool" layer are dropped.
        /// </summary>
        private void OnActiveSceneChanged(Scene arg0, Scene scene)
        {
            var node = _views.First;
            while (node != null)
            {
                var nextNode = node.Next;
                var view = node.Value;

                if (UnityObjectExtensions.IsNullOrDestroy(view) || view.ParentLayer.LayerName.Equals("Pool", StringComparison.Ordinal))
                {
                    _views.Remove(node);
                }
                
                node = nextNode;
            }
        }

        private void Update()
        {
            // A head in any state other than Initialized, ReExecute or Cancelled, such as Started,
            // leaves the queue untouched this frame.
            if (_commands.Count <= 0 || State != ExecuteState.ReadyToExectuteCommand)
                return;

            var command = _commands.First.Value;

            switch (command.State)
            {
                case CommandState.Initialized:
                case CommandState.ReExecute:
                    State = ExecuteState.ExecutingCommand;
                    // Example: calling Show(A) and then Show(B) in one frame queues [Prep B, Prep
                    // A]. Prep B runs first and appends Show B, then Prep A appends Show A, so B's
                    // show runs before A's.
                    ExecuteCoroutine(ExecuteCommand(command));
                    break;
                case CommandState.Cancelled:
                    // Cancelled commands at the head are dropped without running.
                    _commands.Remove(command);
                    break;
            }
        }

        /// <summary>
        /// Matches by MapName across all queued commands, skipping null commands and commands whose
        /// view is null or destroyed.
        /// </summary>
        internal bool IsHaveCommandForView(string nameView)
        {
            if (_commands == null)
                return false;
            
            foreach (var foundCommand in _commands)
            {
                if (foundCommand == null || foundCommand.View.IsNullOrDestroy())
                    continue;
                if (foundCommand.View.MapName == nameView)
                {
                    return true;
                }
            }

            return false;
        }

        internal bool IsHaveCommandForView(string nameView, out Type typeCommand)
        {
            if (_commands == null)
            {
                typeCommand = null;
                return false;
            }
            
            foreach (var foundCommand in _commands)
            {
                if (foundCommand == null || foundCommand.View.IsNullOrDestroy())
                    continue;
                if (foundCommand.View.MapName == nameView)
                {
                    typeCommand = foundCommand.Type;
                    return true;
                }
            }

            typeCommand = null;
            return false;
        }

        /// <summary>
        /// The parser turns the map string into the MapName-keyed dictionary that the factory
        /// reads.
        /// </summary>
        public void AttachNavigationMap(string map)
        {
            var parseMap = NavigationMapParser.Parse(map);
            NavigateCommandFactory.AttachNavigationMap(parseMap);
        }


        private IEnumerator ExecuteCommand(INavigateCommand command)
        {
            yield return command.Execute();
            // The command is removed by reference rather than from the head, because it may have
            // queued others at the front while running, as PendingShowCommand does through an
            // immediate Show.
            _commands.Remove(command);
            // A command in ReExecute goes to the back of the queue, so the other commands get a
            // turn before it is retested.
            if (command.State == CommandState.ReExecute)
                _commands.AddLast(command);
            
            State = ExecuteState.ReadyToExectuteCommand;
        }

        /// <summary>
        /// isImmediately only decides where the built show command goes; the PrepareCommand itself
        /// always goes first.
        /// </summary>
        public void Show(UIView view, Action<UIView> competed = null, bool isImmediately = false)
        {
            if (view == null)
            {
                Logger.Log(Environment.StackTrace);
                Logger.LogError("Trying to show null");
                return;
            }

            // The show command is built when this action runs, so the factory's conditions see the
            // state at that moment.
            var prepareCommand = new PrepareCommand(() =>
            {
                var showCommand = NavigateCommandFactory.GetShowNavigateCommand(view, _views, competed);
                if (showCommand != null)
                {
                    if (isImmediately)
                    {
                        _commands.AddFirst(showCommand);
                    }
                    else
                    {
                        _commands.AddLast(showCommand);
                    }
                }
                else
                {
                    Logger.LogError("No show command for " + view.MapName);
                }
            });
                
            _commands.AddFirst(prepareCommand);
        }

        public void Hide(string viewMapName, Action<UIView> competed = null)
        {
            if (viewMapName == null)
            {
                Logger.LogError("Trying to hide null");
                return;
            }
            
            // The hide command is always appended behind the commands already queued.
            var prepareCommand = new PrepareCommand(() =>
            {
                INavigateCommand hideCommand = NavigateCommandFactory.GetHideNavigateCommand(viewMapName, _views, competed);
                if (hideCommand != null)
                {
                    _commands.AddLast(hideCommand);
                }
                else
                {
                    Logger.LogError("No hide command for " + viewMapName);
                }
            });
                
            _commands.AddFirst(prepareCommand);
        }

        /// <summary>
        /// The first view with that MapName decides the result; later duplicates are ignored, and
        /// an unknown name gives false.
        /// </summary>
        public bool IsViewActive(string viewName)
        {
            foreach (var currentView in _views)
            {
                if (currentView.MapName.Equals(viewName))
                {
                    return currentView.ViewState == UIView.State.Shown;
                }
            }

            return false;
        }

        /// <summary>
        /// The last EventSystem seen is cached so that it can still be re-enabled when
        /// EventSystem.current returns null.
        /// </summary>
        public void SetActiveEventSystem(bool active)
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                eventSystem = _eventSystem;
            }
            else
            {
                _eventSystem = eventSystem;
            }

            if (eventSystem != null)
            {
                eventSystem.enabled = active;
            }
        }

        internal void OnViewChanged()
        {
            if (ViewChanged != null)
            {
                ViewChanged();
            }
        }

        /// <summary>
        /// The default executor wraps the routine and starts the wrapper's Logic on this
        /// MonoBehaviour.
        /// </summary>
        ICoroutineWrapper ICoroutineExecutor.ExecuteCoroutine(IEnumerator routine)
        {
            var wrapper = new CoroutineWrapper(routine);
            StartCoroutine(wrapper.Logic());
            return wrapper;
        }
    }
}
