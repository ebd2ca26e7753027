/*
 * The trainer's window: its own canvas, a panel that the mouse drags, and a tab bar whose one tab,
 * "遗物", shows the relic browser. The canvas keeps the default sorting order 0, below the relic
 * dialog's 100.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameUI;

namespace ScriptTrainer
{
    public class MainWindow
    {
        public static int width = 650;
        public static int height = 450;

        public static void Initialize()
        {
            GameObject canvas = UIControls.createUICanvas();
            GameObject.DontDestroyOnLoad(canvas);

            GameObject window = UIControls.createUIPanel(canvas, height.ToString(), width.ToString());
            window.name = "Window";
            window.GetComponent<Image>().color = UIControls.HTMLString2Color("#263238FF");
            window.AddComponent<DragAndDrog>().SetTarget(window);

            // TrainerNavigation pairs the tabs under NavigationTab with the pages under NavigationPanel.
            GameObject navigation = UIControls.createUIObject("Navigation", window);
            GameObject tabs = UIControls.createUIObject("NavigationTab", navigation);
            tabs.GetComponent<RectTransform>().localPosition = new Vector3(0, 200, 0);
            UIControls.createUIButton(tabs, "#8C9EFFFF", "遗物", () => { }, new Vector3(-width / 2 + 60, 0, 0));
            GameObject pages = UIControls.createUIObject("NavigationPanel", navigation);
            GameObject relicPage = UIControls.createUIObject("RelicPage", pages);
            // x -250 starts every grid row at -200; y 160 puts the search bar (at y + 10) above the
            // grid's panel, which reaches up to 150.
            new RelicWindow(relicPage, -250, 160);
            navigation.AddComponent<TrainerNavigation>();
        }
    }
}
