// Replacement of the maker's UI framework: panel controllers built from their schemes by the UI
// scene manager, over the references a panel has in the scene, with their show/hide lifecycle.
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public struct PanelControllerBaseData
    {
        public ISceneContainer SceneContainer;
        public PanelReferences PanelReferences;
    }

    /// <summary>
    /// The scene objects of a panel: its canvas group and its elements.
    /// </summary>
    public sealed class PanelReferences : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private PanelElement[] _panelElements;

        public CanvasGroup CanvasGroup => _canvasGroup;
        public PanelElement[] PanelElements => _panelElements;
    }

    [System.Serializable]
    public sealed class PanelElement
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private GameObject _runtimeElementPrefab;

        public Transform Transform => _transform;
        public List<GameObject> RuntimeElements { get; } = new List<GameObject>();

        /// <summary>
        /// The T of the object of that name under this element.
        /// </summary>
        public T GetReference<T>(string p_name) => Find(_transform, p_name).GetComponent<T>();

        /// <summary>
        /// A copy of the element's prefab under it.
        /// </summary>
        public GameObject AddRuntimeElement()
        {
            GameObject l_element = Object.Instantiate(_runtimeElementPrefab, _transform);
            RuntimeElements.Add(l_element);
            return l_element;
        }

        private static GameObject Find(Transform p_transform, string p_name) =>
            p_transform.name == p_name ? p_transform.gameObject
            : Enumerable.Range(0, p_transform.childCount).Select(i => Find(p_transform.GetChild(i), p_name)).FirstOrDefault(p_found => p_found != null);
    }

    public abstract class PanelController
    {
        public ISceneContainer SceneContainer { get; }
        public PanelReferences PanelReferences { get; }
        public bool IsShown { get; private set; }

        protected PanelController(ref PanelControllerBaseData p_baseData)
        {
            SceneContainer = p_baseData.SceneContainer;
            PanelReferences = p_baseData.PanelReferences;
        }

        public virtual void OnStart() { }
        public virtual void PreActivationLogic() { }
        public virtual void PreDeactivationLogic() { }
        public virtual void DeactivationLogic() { }
        public virtual void OnDispose() { }

        /// <summary>
        /// Shows or hides the panel, running its lifecycle; nothing happens when it already is so.
        /// The stand-in has no transition: p_fade changes nothing.
        /// </summary>
        public void ShowHidePanel(bool p_show, bool p_fade = true)
        {
            if (p_show == IsShown) return;
            if (p_show)
            {
                PreActivationLogic();
                IsShown = true;
                PanelReferences.CanvasGroup.alpha = 1;
                return;
            }
            PreDeactivationLogic();
            IsShown = false;
            PanelReferences.CanvasGroup.alpha = 0;
            DeactivationLogic();
        }
    }

    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }

    public interface IUiSceneManager
    {
        T GetPanel<T>() where T : PanelController;
    }

    /// <summary>
    /// Builds each panel from its scheme when the scene starts, and disposes them at its end.
    /// </summary>
    public sealed class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager, IInitializableElement, IDisposableElement
    {
        private readonly (PanelControllerSchemeSO Scheme, PanelReferences References)[] _schemes;
        private readonly List<PanelController> _panels = new List<PanelController>();

        public UiSceneManager(ISceneContainer p_container, params (PanelControllerSchemeSO, PanelReferences)[] p_schemes) : base(p_container) =>
            _schemes = p_schemes;

        public T GetPanel<T>() where T : PanelController => _panels.OfType<T>().FirstOrDefault();

        public void InitializeElement()
        {
            foreach (var l_scheme in _schemes)
            {
                var l_data = new PanelControllerBaseData { SceneContainer = Container, PanelReferences = l_scheme.References };
                PanelController l_panel = l_scheme.Scheme.CreatePanelController(ref l_data);
                _panels.Add(l_panel);
                l_panel.OnStart();
            }
        }

        public void DisposeElement() => _panels.ForEach(p_panel => p_panel.OnDispose());
    }
}
