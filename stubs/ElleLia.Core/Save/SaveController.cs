// Replacement of the maker's save framework, logic side: elements subscribe save and load callbacks
// under their id; the controller writes and reads one JSON file in the background and hands the
// results over on the main thread in Tick. File: {"Version":n,"Elements":{"<id>":{"<key>":value}}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Save.Logic
{
    public interface ISaveRegisterController
    {
        void SetValue<T>(int saveKey, T value);
    }

    public interface ILoadRegisterController
    {
        /// <summary>
        /// default(T) for a missing key, or KeyNotFoundException when p_throwError.
        /// </summary>
        T GetValue<T>(int saveKey, bool p_throwError = false);
    }

    public enum SaveFileStatus { Ok, Upgradable, NotCompatible, NotEncrypted }

    public class SaveController
    {
        public class CallbackArgs
        {
            public Action SuccessCallback;
            public Action FailedCallback;
            public Action FinishCallback;
        }

        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        private readonly SaveFileDefinitionSO _definition;
        private readonly List<Element> _elements = new List<Element>();
        // Background work not yet handed over by Tick, oldest first.
        private readonly Queue<Operation> _operations = new Queue<Operation>();
        // Each background operation starts after the previous one, so the file sees them in order.
        private Task _lastTask = Task.CompletedTask;

        public SaveController(SaveFileDefinitionSO p_definition, SaveElementsDatabaseSO p_database)
        {
            _definition = p_definition;
        }

        private string FilePath => Path.Combine(Application.persistentDataPath, _definition.FileName);

        /// <summary>
        /// A second subscription under the same id replaces the first, keeping its place.
        /// </summary>
        public void SubscribeCallbacks(SaveContainerElementRef p_reference, Action<ISaveRegisterController> p_save,
            Action<ILoadRegisterController> p_load)
        {
            if (p_reference?.Id == null) throw new ArgumentException("The element has no id.", nameof(p_reference));

            var l_element = new Element { Id = p_reference.Id, Save = p_save, Load = p_load };
            int l_index = _elements.FindIndex(p_element => p_element.Id == l_element.Id);
            if (l_index >= 0) _elements[l_index] = l_element;
            else _elements.Add(l_element);
        }

        public bool FileExist() => File.Exists(FilePath);

        /// <summary>
        /// Values are taken now, on the calling thread; the file is written in the background.
        /// </summary>
        public void SaveFile(CallbackArgs p_args = null)
        {
            string l_path = FilePath;
            Task<SaveFileContent> l_task;
            try
            {
                var l_content = new SaveFileContent { Version = _definition.Version };
                foreach (Element l_element in _elements)
                {
                    var l_register = new SaveRegister();
                    l_element.Save?.Invoke(l_register);
                    l_content.Elements[l_element.Id] = l_register.Values;
                }
                l_task = RunInBackground(() =>
                {
                    WriteFile(l_path, l_content);
                    return l_content;
                });
            }
            catch (Exception l_exception)
            {
                l_task = Task.FromException<SaveFileContent>(l_exception);
            }
            _operations.Enqueue(new Operation { IsLoad = false, Task = l_task, Args = p_args });
        }

        /// <summary>
        /// The file is read in the background; elements get the values in a later Tick.
        /// </summary>
        public void LoadFile(CallbackArgs p_args)
        {
            string l_path = FilePath;
            Task<SaveFileContent> l_task = RunInBackground(() => File.Exists(l_path) ? ReadFile(l_path) : null);
            _operations.Enqueue(new Operation { IsLoad = true, Task = l_task, Args = p_args });
        }

        /// <summary>
        /// Hands over every finished background operation, in the order they were started.
        /// </summary>
        public void Tick()
        {
            while (_operations.Count > 0 && _operations.Peek().Task.IsCompleted)
            {
                Operation l_operation = _operations.Dequeue();
                bool l_success = l_operation.IsLoad ? DeliverLoad(l_operation.Task) : DeliverSave(l_operation.Task);
                if (l_success) l_operation.Args?.SuccessCallback?.Invoke();
                else l_operation.Args?.FailedCallback?.Invoke();
                l_operation.Args?.FinishCallback?.Invoke();
            }
        }

        /// <summary>
        /// True from the start of a save or load until Tick has handed its result over.
        /// </summary>
        public bool IsWorkingInBackground() => _operations.Count > 0;

        public void RemoveFile()
        {
            WaitForBackground();
            string l_path = FilePath;
            if (File.Exists(l_path)) File.Delete(l_path);
        }

        /// <summary>
        /// Ok for the definition's version, Upgradable for an older one, NotCompatible for a newer
        /// one or a file that can't be read.
        /// </summary>
        public void IsFileUpToDate(Action<SaveFileStatus> p_callback)
        {
            WaitForBackground();
            SaveFileStatus l_status;
            try
            {
                int l_version = ReadFile(FilePath).Version;
                l_status = l_version == _definition.Version ? SaveFileStatus.Ok
                    : l_version < _definition.Version ? SaveFileStatus.Upgradable
                    : SaveFileStatus.NotCompatible;
            }
            catch (Exception)
            {
                l_status = SaveFileStatus.NotCompatible;
            }
            p_callback?.Invoke(l_status);
        }

        /// <summary>
        /// Rewrites the file at the current version with all its values. A file that can't be read
        /// is logged and left as it is.
        /// </summary>
        public void UpgradeFile(Action p_callback)
        {
            WaitForBackground();
            string l_path = FilePath;
            try
            {
                SaveFileContent l_content = ReadFile(l_path);
                l_content.Version = _definition.Version;
                WriteFile(l_path, l_content);
            }
            catch (Exception l_exception)
            {
                Debug.LogError($"Failed to upgrade save file \"{l_path}\": {l_exception}");
            }
            p_callback?.Invoke();
        }

        private bool DeliverSave(Task<SaveFileContent> p_task)
        {
            if (!p_task.IsFaulted) return true;
            Debug.LogError($"Failed to save file \"{_definition.FileName}\": {p_task.Exception?.InnerException}");
            return false;
        }

        /// <summary>
        /// Fails for a missing or unreadable file, or when an element's load callback throws (the
        /// other elements still load).
        /// </summary>
        private bool DeliverLoad(Task<SaveFileContent> p_task)
        {
            if (p_task.IsFaulted)
            {
                Debug.LogError($"Failed to load file \"{_definition.FileName}\": {p_task.Exception?.InnerException}");
                return false;
            }
            SaveFileContent l_content = p_task.Result;
            if (l_content == null) return false;

            bool l_success = true;
            foreach (Element l_element in _elements.ToArray())
            {
                l_content.Elements.TryGetValue(l_element.Id, out Dictionary<int, JsonElement> l_values);
                try
                {
                    l_element.Load?.Invoke(new LoadRegister(l_values ?? new Dictionary<int, JsonElement>()));
                }
                catch (Exception l_exception)
                {
                    Debug.LogError($"Failed to load element \"{l_element.Id}\": {l_exception}");
                    l_success = false;
                }
            }
            return l_success;
        }

        private Task<T> RunInBackground<T>(Func<T> p_work)
        {
            Task<T> l_task = _lastTask.ContinueWith(_ => p_work(), CancellationToken.None,
                TaskContinuationOptions.None, TaskScheduler.Default);
            _lastTask = l_task;
            return l_task;
        }

        /// <summary>
        /// Lets pending writes reach the disk before a synchronous file operation. Their results
        /// are still handed over by Tick.
        /// </summary>
        private void WaitForBackground()
        {
            try { _lastTask.Wait(); }
            catch (AggregateException) { }
        }

        private static SaveFileContent ReadFile(string p_path)
        {
            SaveFileContent l_content = JsonSerializer.Deserialize<SaveFileContent>(File.ReadAllBytes(p_path), _jsonOptions)
                ?? throw new InvalidDataException("The save file is empty.");
            l_content.Elements ??= new Dictionary<string, Dictionary<int, JsonElement>>();
            return l_content;
        }

        /// <summary>
        /// Writes a temporary file next to the target and moves it over, so the file is never half
        /// written.
        /// </summary>
        private static void WriteFile(string p_path, SaveFileContent p_content)
        {
            string l_folder = Path.GetDirectoryName(p_path);
            if (!string.IsNullOrEmpty(l_folder)) Directory.CreateDirectory(l_folder);
            string l_temporary = p_path + ".tmp";
            File.WriteAllBytes(l_temporary, JsonSerializer.SerializeToUtf8Bytes(p_content, _jsonOptions));
            File.Move(l_temporary, p_path, true);
        }

        private class SaveFileContent
        {
            [JsonRequired] public int Version { get; set; }
            [JsonRequired] public Dictionary<string, Dictionary<int, JsonElement>> Elements { get; set; } =
                new Dictionary<string, Dictionary<int, JsonElement>>();
        }

        private class Element
        {
            public string Id;
            public Action<ISaveRegisterController> Save;
            public Action<ILoadRegisterController> Load;
        }

        private class Operation
        {
            public bool IsLoad;
            public Task<SaveFileContent> Task;
            public CallbackArgs Args;
        }

        /// <summary>
        /// Turns each value into JSON at once, so later changes to the value don't reach the file.
        /// </summary>
        private class SaveRegister : ISaveRegisterController
        {
            public readonly Dictionary<int, JsonElement> Values = new Dictionary<int, JsonElement>();

            public void SetValue<T>(int saveKey, T value) =>
                Values[saveKey] = JsonSerializer.SerializeToElement(value, value?.GetType() ?? typeof(T), _jsonOptions);
        }

        private class LoadRegister : ILoadRegisterController
        {
            private readonly Dictionary<int, JsonElement> _values;

            public LoadRegister(Dictionary<int, JsonElement> p_values) => _values = p_values;

            public T GetValue<T>(int saveKey, bool p_throwError = false)
            {
                if (_values.TryGetValue(saveKey, out JsonElement l_value)) return l_value.Deserialize<T>(_jsonOptions);
                if (p_throwError) throw new KeyNotFoundException($"No value saved under key {saveKey}.");
                return default;
            }
        }
    }
}
