/*
 * Turns paired tab buttons and pages into a tab bar: Start pairs the i-th button under the child
 * NavigationTab with the i-th object under NavigationPanel, hooks each button to SelectTab and
 * shows the first page. NavigationPanel needs at least as many children as NavigationTab has.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGameUI
{
    public class TrainerNavigation : MonoBehaviour
    {
        List<TabControlEntry> entries = null;
        GameObject NavigationTab = null;
        GameObject NavigationPanel = null;
        public void Start()
        {
            entries = new List<TabControlEntry>();
            NavigationTab = transform.Find("NavigationTab")?.gameObject;
            NavigationPanel = transform.Find("NavigationPanel")?.gameObject;

            for (int i = 0; i < NavigationTab.transform.childCount; i++)
            {
                TabControlEntry newEntry = new TabControlEntry()
                {
                    Tab = NavigationTab.transform.GetChild(i).gameObject.GetComponent<Button>(),
                    Panel = NavigationPanel.transform.GetChild(i).gameObject
                };
                entries.Add(newEntry);
            }

            foreach (var entry in entries)
            {
                AddButtonListener(entry);
            }

            if (entries.Count > 0)
            {
                SelectTab(entries[0]);
            }
        }

        public void AddEntry(TabControlEntry entry)
        {
            // Only appends, attaching no click listener, and entries exists only once Start has
            // run.
            entries.Add(entry);
        }

        void AddButtonListener(TabControlEntry entry)
        {
            // Each foreach pass has its own entry variable, so every lambda selects its own pair.
            entry.Tab.onClick.AddListener(() => SelectTab(entry));
        }

        void SelectTab(TabControlEntry selectedEntry)
        {
            foreach (var entry in entries)
            {
                // Compares references, since TabControlEntry does not override equality; the
                // chosen tab turns non-clickable while only its page stays active.
                bool isSelected = (entry == selectedEntry);
                entry.Tab.interactable = !isSelected;
                entry.Panel.SetActive(isSelected);
            }
        }

        public class TabControlEntry
        {
            public GameObject Panel { get; set; }
            public Button Tab { get; set; }
        }
    }
}
