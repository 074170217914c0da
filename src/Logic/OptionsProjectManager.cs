/*
 * Runs the project-wide options. It builds the container and a save controller from the project
 * data, initializes every option, and then, depending on the save file's state, writes defaults,
 * loads, upgrades and loads, or resets the file. While the save controller is busy in the
 * background, save, load and quit requests only set pending flags. TickElement replays them once
 * the controller is idle, one per tick, in the order save, load, quit. Whenever an option's
 * requirements change, it also recomputes whether every requirement still passes.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.VF.Save;
using UnityEngine;

namespace ElleLia.VF.Options.Logic
{
    internal class OptionsProjectManager : LogicManager<IProjectContainer>, IOptionsProjectManager
    {
        private readonly OptionsProjectData _data;

        private readonly OptionsContainer _optionsContainer;
        public IOptionsContainer OptionsContainer => _optionsContainer;
        
        private readonly SaveController _optionsSaveController;
        internal SaveController OptionsSaveController => _optionsSaveController;

        /// <summary>
        /// Pending-work flags consumed by TickElement after background work ends.
        /// </summary>
        private bool _isWaitingToClose;
        /// <summary>
        /// Multicast delegate collecting the callbacks of loads requested while the controller was
        /// busy, so all of them run after the next real load.
        /// </summary>
        private Action _waitingLoadCallbacks;
        private bool _isWaitingToLoad;
        private bool _isWaitingToSave;
        /// <summary>
        /// Set only on the branch where no save file existed at startup.
        /// </summary>
        private bool _fileNotFound;
        private bool _initialized;
        private bool _passedRequirements;

        public bool FileNotFound => _fileNotFound;
        public bool Initialized => _initialized;
        public bool PassedRequirements => _passedRequirements;
        public event Action OnFinishedInitializing;
        public event Action OnChangedRequirements;

        internal OptionsProjectManager(IProjectContainer p_projectContainer, OptionsProjectData p_data) 
            : base(p_projectContainer)
        {
            _data = p_data;
            _optionsContainer = new OptionsContainer();
            _optionsSaveController = new SaveController(_data.SaveFileDefinition, _data.SaveElementsDatabase);
        }
        
        public void InitializeElement()
        {
            for (int i = 0; i < _data.Options.Length; i++)
            {
                _data.Options[i].Init(Container, _optionsContainer, _optionsSaveController);
                // Any option's requirement change triggers a full recheck of all options.
                _data.Options[i].OnChangeRequirements += ChangeOptionsRequirementsHandler;
            }
            // Runs after every option has registered, so project options initialize and apply
            // while the container is complete.
            _optionsContainer.InitializeProjectOptions(Container);
            // Registered before either branch, so quitting waits for the first save as for later ones.
            Application.wantsToQuit += ApplicationWantsToQuitHandler;

            //Fix: Only for be sure that if we get an error at load time. The options will have a valid value
            if (!_optionsSaveController.FileExist())
            {
                // Defaults are applied first so the newly written file holds valid values.
                // Completion is then announced synchronously.
                _optionsContainer.InvokeSetDefault();
                _optionsSaveController.SaveFile();
                
                _fileNotFound = true;
                _initialized = true;
                OnFinishedInitializing?.Invoke();
                
                return;
            }

            // Kept false until the load finishes, so SaveOptions calls made meanwhile are dropped
            // rather than saving half-loaded values.
            _initialized = false;
            _optionsSaveController.IsFileUpToDate(status =>
            {
                switch (status)
                {
                    case SaveFileStatus.Ok:
                    {
                        // OnFinishedInitializing is raised by LoadOptions' own success or failure
                        // callback. Here only the initialized flag is set, in the finish callback.
                        LoadOptions(() =>
                        {
                            _initialized = true;
                        });
                        break;
                    }
                    case SaveFileStatus.Upgradable:
                    {
                        // The file is upgraded first, and only then loaded, so options read the
                        // upgraded layout.
                        _optionsSaveController.UpgradeFile(() =>
                        {
                            LoadOptions(() =>
                            {
                                _initialized = true;
                            });
                        });
                        break;
                    }
                    case SaveFileStatus.NotCompatible:
                    // Both statuses discard the existing file: options reset to defaults, the file
                    // is deleted and a fresh one is written.
                    case SaveFileStatus.NotEncrypted:
                    {
                        _optionsContainer.InvokeSetDefault();
                        _optionsSaveController.RemoveFile();
                        _optionsSaveController.SaveFile();

                        _initialized = true;
                        OnFinishedInitializing?.Invoke();
                        break;
                    }
                    default:
                        // Any other status is treated as a programming error and throws.
                        throw new ArgumentOutOfRangeException(nameof(status), status, null);
                }
            });
        }

        public void DisposeElement()
        {
            // Unhooks the quit guard so a disposed manager no longer blocks or delays quitting.
            Application.wantsToQuit -= ApplicationWantsToQuitHandler;
        }
        
        public void TickElement()
        {
            // The controller is advanced every tick, and pending requests wait until it is idle.
            // Because each branch returns, at most one deferred action starts per tick.
            _optionsSaveController.Tick();
            
            if (_optionsSaveController.IsWorkingInBackground()) return;
            
            if (_isWaitingToSave)
            {
                SaveOptions();
                return;
            }
            
            if (_isWaitingToLoad)
            {
                LoadOptions();
                return;
            }

            if (_isWaitingToClose)
            {
                _isWaitingToClose = false;
                // Calling Quit raises wantsToQuit again. The controller is idle now, so the
                // handler allows it.
                Application.Quit();
            }
        }
        
        public void SaveOptions()
        {
            // Requests before initialization are ignored, not queued.
            if (!_initialized) return;
            
            if (_optionsSaveController.IsWorkingInBackground())
            {
                // Repeated requests while busy collapse into a single pending save.
                _isWaitingToSave = true;
                return;
            }

            _isWaitingToSave = false;
            _optionsSaveController.SaveFile(new SaveController.CallbackArgs
            {
                SuccessCallback = () => { Debug.Log("Saved options"); },
                FailedCallback = () => { Debug.Log("Failed to save options"); },
            });
        }

        public void LoadOptions(Action p_callback = null)
        {
            if (_optionsSaveController.IsWorkingInBackground())
            {
                // Callbacks from several deferred requests are combined, so one load later
                // notifies every caller.
                _waitingLoadCallbacks += p_callback;
                _isWaitingToLoad = true;
                return;
            }
            
            _isWaitingToLoad = false;
            _optionsSaveController.LoadFile(new SaveController.CallbackArgs
            {
                SuccessCallback = () =>
                {
                    // LoadOption stores values without applying, so everything is applied here in
                    // one pass after a successful read.
                    _optionsContainer.ApplyOptionsValues();
                    OnFinishedInitializing?.Invoke();
                    Debug.Log($"Loaded Options");
                },
                FailedCallback = () =>
                {
                    OnFinishedInitializing?.Invoke();
                    Debug.Log($"Failed to load options ;-;");
                },
                FinishCallback = _waitingLoadCallbacks + p_callback,
            });

            // The combined callbacks were already captured in the arguments above. Delegates are
            // immutable, so clearing the field only stops them from being attached to the next
            // load.
            _waitingLoadCallbacks = null;
        }

        /// <summary>
        /// Returning false cancels the quit while a save or load is in progress. TickElement
        /// retries the quit once the controller is idle.
        /// </summary>
        private bool ApplicationWantsToQuitHandler()
        {
            if (_optionsSaveController.IsWorkingInBackground())
            {
                _isWaitingToClose = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks all options and see if there's at least one that doesn't pass a requirement
        /// </summary>
        private void ChangeOptionsRequirementsHandler()
        {
            // Starts as passed, and any option with a failing requirement turns it off. A null
            // requirement list counts as empty.
            _passedRequirements = true;
            
            foreach (var option in _optionsContainer.Options)
            {
                var failedRequirement = (option.GetOptionRequirements() ?? new System.Collections.Generic.List<OptionRequirementSO>())
                    .Any(x => !x.Passed());
                    
                if (failedRequirement)
                {
                    _passedRequirements = false;
                    continue;
                }
            }
            
            // The graphics card check runs only when every option requirement passed.
            if (_passedRequirements && IsGoodGraphicsCardRequirement.Passed() == false)
            {
                _passedRequirements = false;
            }
            // Listeners are notified after every recheck, even when the result did not change.
            OnChangedRequirements?.Invoke();
        }
    }
}
