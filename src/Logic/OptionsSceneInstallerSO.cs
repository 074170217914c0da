/*
 * Installs the per-scene options manager with Zenject.
 */
using Zenject;

namespace ElleLia.VF.Options.Logic
{
    [UnityEngine.CreateAssetMenu(fileName = "Options_Scene_Installer", menuName = "Installers/Options/Options Scene Installer")]
    public class OptionsSceneInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            // One shared instance per scene container, created eagerly at install.
            Container.Bind<IOptionsSceneManager>().To<OptionsSceneManager>().AsSingle().NonLazy();
        }
    }
}
