/*
 * The mod's start: the mod loader adds this plugin to a GameObject, and Awake opens the window.
 */
using BepInEx;

namespace ScriptTrainer
{
    [BepInPlugin("ScriptTrainer", "ScriptTrainer", "1.0.0")]
    public class ScriptTrainerPlugin : BaseUnityPlugin
    {
        void Awake()
        {
            MainWindow.Initialize();
        }
    }
}
