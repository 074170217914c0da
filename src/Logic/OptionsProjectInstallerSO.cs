/*
 * Installs the project-wide options manager with Zenject, passing it the serialized options data.
 */
using Zenject;

namespace ElleLia.VF.Options.Logic
{
    [UnityEngine.CreateAssetMenu(fileName = "Options_Project_Installer", menuName = "Installers/Options/Options Project Installer")]
    public class OptionsProjectInstallerSO : ScriptableObjectInstaller
    {
        [UnityEngine.SerializeField] private OptionsProjectData _data;

        internal OptionsProjectData Data => _data;
        
        public override void InstallBindings()
        {
            // One shared instance is created eagerly at install time. _data is supplied as a
            // constructor argument, and the other parameters are resolved from the container.
            Container.Bind<IOptionsProjectManager>().To<OptionsProjectManager>().AsSingle().WithArguments(_data).NonLazy();
        }
    }
}
