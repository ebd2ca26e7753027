/*
 * Builds a paged relic browser inside a given panel and lets the player add any listed relic to
 * their run. The constructor sets a layout cursor and calls Initialize, which draws the search
 * bar, the grid of relic cells and the page bar, in that order. All state is static: the cursor,
 * current page, page count, search text and page label are shared by every instance and by the
 * button callbacks. Each search or page change goes through GetItemData, which filters and slices
 * the relic pool, and then container rebuilds the grid. Picking a relic opens a separate overlay
 * canvas showing its tooltip, with a button that calls SpawnItem.
 */
using JTW;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityGameUI;

namespace ScriptTrainer
{
    class RelicWindow : MonoBehaviour
    {
        /// <summary>
        /// Parent panel captured by the constructor; container creates each new grid panel under
        /// it.
        /// </summary>
        static GameObject Panel = null;
        /// <summary>
        /// Row start X that hr returns elementX to; set to x + 50 on each construction.
        /// </summary>
        static int initialX = 0;
        static int initialY = 0;
        /// <summary>
        /// elementX and elementY form a layout cursor shared by every builder method: each element
        /// is placed at the cursor, which then advances, so the order of calls decides positions.
        /// </summary>
        static int elementX = 0;
        static int elementY = 0;
        static GameObject ItemPanel = null; //物品页面
        static List<GameObject> ItemButtons = new List<GameObject>(); //物品按钮的列表
        /// <summary>
        /// One-based page index; the page buttons keep it at 1 or above.
        /// </summary>
        static int page = 1;
        static int maxPage = 1;
        /// <summary>
        /// Page size of fifteen, used both to slice the list and to count pages.
        /// </summary>
        static int pageSize = 15;
        static string searchText = "";
        /// <summary>
        /// Page label, created only once; because the field is static, later instances reuse the
        /// first label.
        /// </summary>
        static GameObject uiText = null;
        /// <summary>
        /// For example, page 2 of 7 renders as "2 / 7".
        /// </summary>
        static string uiText_text { get { return $"{page} / {maxPage}"; } }

        public RelicWindow(GameObject panel, int x, int y)
        {
            Panel = panel;
            initialX = elementX = x + 50;
            initialY = elementY = y;
            Initialize();

        }
        public void Initialize()
        {
            // The tooltip prefab has to be loaded here, before any dialog opens, because
            // SpawnEquipmentInputDialog instantiates it.
            m_tooltipPrefab = Resources.Load<GameObject>("UI/TooltipText");

            SearchBar(Panel);

            elementX += 300;
            elementY += 10;
            // hr puts X back at the row start and lowers Y by 60.
            hr();

            // Without a player there is no relic pool, so the grid is skipped and Y is set to
            // where a full grid would end. When container does run, it leaves elementY below its
            // last row, so the page bar follows the grid.
            if (TryGetData())
            {
                container();
            }
            else
            {
                elementY = -175;
            }
            // The page bar is placed at whatever elementY the grid step left.
            PageBar(Panel);

        }
        private void SearchBar(GameObject panel)
        {
            elementY += 10;
            // X starts 120 units to the right of the main window's left edge.
            elementX = -MainWindow.width / 2 + 120;
            var colorSprite = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#7AB900FF"));

            var info = UIControls.createUIText(panel, colorSprite, "#FFFFFFFF");
            info.GetComponent<Text>().text = "搜索";
            info.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(elementX, elementY, 0);
            info.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(60, 30);
            info.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;

            elementX += 60;
            int width = 260;
            var colorSprite2 = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#212121FF"));
            var InputField = UIControls.createUIInputField(panel, colorSprite2, "#FFFFFFFF");
            InputField.GetComponent<InputField>().text = searchText;
            InputField.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(elementX + 100, elementY, 0);
            InputField.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(width, 30);
            // Finishing an edit returns to page 1, because the old page may lie beyond the new
            // number of matches. The label is refreshed after GetItemData has recomputed maxPage.
            InputField.GetComponent<InputField>().onEndEdit.AddListener((string text) =>
            {
                page = 1;
                searchText = text;
                if (TryGetData()) container();
                uiText.GetComponent<Text>().text = uiText_text;
            });

        }
        private void PageBar(GameObject panel)
        {
            // This local named page hides the static field, so the lambdas below write
            // RelicWindow.page explicitly.
            var page = UIControls.createUIPanel(panel, "40", "500");
            page.GetComponent<Image>().color = UIControls.HTMLString2Color("#424242FF");
            page.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(0, elementY, 0);

            var colorSprite = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#7AB900FF"));
            // The label is built only on the first call and kept afterwards.
            if (uiText == null)
            {
                uiText = UIControls.createUIText(page, colorSprite, "#ffFFFFFF");
                uiText.GetComponent<Text>().text = uiText_text;
                uiText.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(0, 0, 0);
                uiText.GetComponent<Text>().fontSize = 20;
                uiText.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            }


            var buttonColor = "#8C9EFFFF";

            var button1 = UIControls.createUIButton(page, buttonColor, "上一页", () =>
            {
                // Going back never drops below page 1.
                RelicWindow.page--;
                if (RelicWindow.page <= 0) RelicWindow.page = 1;
                if (TryGetData()) container();
                uiText.GetComponent<Text>().text = uiText_text;
            });
            button1.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(60, 20);
            button1.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(-100, 0, 0);
            var button2 = UIControls.createUIButton(page, buttonColor, "下一页", () =>
            {
                // Going forward is clamped to maxPage, then to 1. With zero matches maxPage is 0,
                // so the first clamp gives 0 and the second restores 1.
                RelicWindow.page += 1;
                if (RelicWindow.page >= maxPage) RelicWindow.page = maxPage;
                if (RelicWindow.page <= 0) RelicWindow.page = 1;
                if (TryGetData()) container();
                uiText.GetComponent<Text>().text = uiText_text;
            });
            button2.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(60, 20);
            button2.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(100, 0, 0);

        }

        /// <summary>
        /// Rebuilds the grid for the current page, laying out cells three per row in a fresh panel.
        /// </summary>
        private static void container()
        {
            //物品数据检索
            {
                // The cursor is reset to the grid's top-left corner; each row then steps down by
                // 60 through hr.
                elementX = -200; elementY = 125;
                // Entries recorded on the previous rebuild are destroyed with the previous panel,
                // and the list is emptied so it holds only this page's buttons.
                foreach (var btn in ItemButtons)
                {
                    Component.Destroy(btn);
                }
                ItemButtons.Clear();
                if (ItemPanel) Component.Destroy(ItemPanel);

                ItemPanel = UIControls.createUIPanel(Panel, "300", "600");

                ItemPanel.GetComponent<Image>().color = UIControls.HTMLString2Color("#424242FF");
                ItemPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(10, 0);
                int count = 0;
                // GetItemData also updates maxPage as a side effect.
                foreach (var item in GetItemData())
                {
                    // Each lambda captures its own loop item, so the dialog and SpawnItem act on
                    // the relic of that cell.
                    var b1 = CreateItemButton("获得", GetItemName(item), GetItemIcon(item), ItemPanel, () => {
                        SpawnEquipmentInputDialog("获得", GetItemDescription(item), () => {
                            SpawnItem(item);
                        });
                    });
                    ItemButtons.Add(b1);
                    count++;
                    // After every third cell a new row starts. A full page of 15 gives five rows,
                    // ending at elementY = 125 - 5 × 60 = -175.
                    if (count % 3 == 0)
                    {
                        hr();
                    }

                }
            }

        }

        //获取一个提示文本的气泡
        public static void Popup(TooltipTextScript anchorObject, GameObject ui, Vector2 offset)
        {
            // rootUI is ui itself, so the point is mapped from ui's local space to world space and
            // back into the same space, which places the tooltip relative to ui.
            GameObject rootUI = ui;
            if (rootUI == null) return;
            Vector3 vector;
            RectTransform rectTransform = ui.GetComponent<RectTransform>();
            if (rectTransform)
            {
                Vector3 vector2;
                // The offset from ui's pivot to the tooltip's custom anchor is scaled by ui's
                // size. For example, anchor x 1, pivot x 0.5 and width 300 give x = 150, while
                // equal anchor and pivot give 0.
                vector2.x = (anchorObject.CustomAnchorPoint.x - rectTransform.pivot.x) * rectTransform.sizeDelta.x;
                vector2.y = (anchorObject.CustomAnchorPoint.y - rectTransform.pivot.y) * rectTransform.sizeDelta.y;
                vector2.z = 0f;
                vector = rootUI.transform.InverseTransformPoint(ui.transform.TransformPoint(vector2));
            }
            else
            {
                vector = rootUI.transform.InverseTransformPoint(ui.transform.position);
            }
            // Centred anchors make anchoredPosition relative to the parent's centre. SetParent
            // with false keeps local values, and the position is assigned only after parenting so
            // it is measured in the new parent.
            RectTransform component = anchorObject.GetComponent<RectTransform>();
            component.anchorMin = new Vector2(0.5f, 0.5f);
            component.anchorMax = new Vector2(0.5f, 0.5f);
            component.SetParent(rootUI.transform, false);
            component.anchoredPosition = new Vector2(vector.x, vector.y) + offset;
        }

        public static void SpawnEquipmentInputDialog(string ButtonText, string Description, UnityAction onFinish)
        {
            Debug.Log("ZG:" + Description);
            // Each dialog gets its own canvas, kept across scene loads and sorted at order 100 so
            // it draws over canvases with a lower order.
            GameObject canvas = UIControls.createUICanvas();
            GameObject.DontDestroyOnLoad(canvas);
            canvas.GetComponent<Canvas>().overrideSorting = true;
            canvas.GetComponent<Canvas>().sortingOrder = 100;
            Debug.Log(Description);
            List<string> des = Extensions.ParseDescription(Description, 16);

            // The panel height follows the number of lines from ParseDescription: 20 per line plus
            // 60, so 3 lines give 120.
            int height = des.Count * 20 + 20 + 40;
            GameObject panel = UIControls.createUIPanel(canvas, height.ToString(), "300");
            panel.GetComponent<Image>().color = UIControls.HTMLString2Color("#37474FFF");

            var colorSprite = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#7AB900FF"));

            var textcolor = "#FFFFFFFF";

             // The tooltip instance is created unparented, and Popup then moves it onto the panel.
             var m_tooltip = UnityEngine.GameObject.Instantiate(m_tooltipPrefab);
            var component_tooltip = m_tooltip.GetComponent<TooltipTextScript>();
            component_tooltip.SetText(Description, new TooltipTextScript.PopupTextLayoutInfo());
            component_tooltip.SetFontSize(18);
            Popup(component_tooltip, panel, new Vector2(-50, 0));
            component_tooltip.ShowTooltip(true, 0f);

            // The action button sits near the bottom: y = -height/2 + 30, which is -30 for height
            // 120. onFinish runs before the canvas and tooltip are destroyed.
            var button2 = UIControls.createUIButton(panel, "#8C9EFFFF", ButtonText, () => {
                onFinish.Invoke();
                Component.Destroy(canvas);
                Component.Destroy(m_tooltip);

            }, new UnityEngine.Vector3(100, -height / 2 + 30, 0));

            // The close button sits near the top-right corner at y = height/2 - 10, and it only
            // tears down the canvas and tooltip.
            var button_close = UIControls.createUIButton(panel, "#B71C1CFF", "X", () => {

                Component.Destroy(canvas);
                Component.Destroy(m_tooltip);
            }, new UnityEngine.Vector3(165, height / 2 - 10, 0));
            button_close.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            button_close.GetComponentInChildren<Text>().color = UIControls.HTMLString2Color(textcolor);

        }
        /// <summary>
        /// Draws one relic cell at the cursor (background, white icon frame holding the sprite,
        /// name text and action button) and returns only the button. X then advances by 200, so
        /// 190-wide cells leave a 10 gap, and a row starting at -200 uses -200, 0 and 200.
        /// </summary>
        private static GameObject CreateItemButton(string ButtonText, string ItemName, Sprite ItemIcon, GameObject panel, UnityAction action)
        {
            //物品按钮
            int width = 190;
            int height = 50;
            string textcolor = "#FFFFFFFF";
            GameObject itemp = UIControls.createUIPanel(panel, height.ToString(), width.ToString());
            itemp.GetComponent<Image>().color = UIControls.HTMLString2Color("#455A64FF");
            itemp.GetComponent<RectTransform>().localPosition = new Vector3(elementX, elementY, 0);
            GameObject itemicon = UIControls.createUIPanel(itemp, height.ToString(), "50");
            itemicon.GetComponent<Image>().color = UIControls.HTMLString2Color(textcolor);
            itemicon.GetComponent<RectTransform>().anchoredPosition = new Vector2(70, 0);

            var IconImage = UIControls.createUIImage(itemicon, ItemIcon);
            IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            IconImage.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);

            var colorSprite2 = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#7AB900FF"));
            var info = UIControls.createUIText(itemp, colorSprite2, ColorUtility.ToHtmlStringRGBA(Color.white));
            info.GetComponent<Text>().text = ItemName;
            info.GetComponent<RectTransform>().localPosition = new Vector3(0, 5, 0);

            var spawnbutton = UIControls.createUIButton(itemp, "#8C9EFFFF", ButtonText, action);
            spawnbutton.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 20);
            spawnbutton.GetComponent<RectTransform>().localPosition = new Vector3(-50, -10, 0);

            elementX += 200;
            return spawnbutton;
        }

        public static GameObject AddToggle(string Text, int width, GameObject panel, UnityAction<bool> action)
        {
            // The toggle is placed after advancing half its width minus 30; afterwards the cursor
            // moves a further half width plus 10.
            elementX += width / 2 - 30;
            var colorSprite1 = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture(ColorUtility.ToHtmlStringRGBA(Color.white)));
            var colorSprite2 = UIControls.createSpriteFrmTexture(UIControls.createDefaultTexture("#18FFFFFF"));
            var obj = UIControls.createUIToggle(panel, colorSprite1, colorSprite2);
            obj.GetComponentInChildren<Text>().color = Color.white;
            obj.GetComponentInChildren<Toggle>().isOn = false;
            obj.GetComponent<RectTransform>().localPosition = new Vector3(elementX, elementY, 0);
            obj.GetComponentInChildren<Text>().text = Text;
            obj.GetComponentInChildren<Toggle>().onValueChanged.AddListener(action);
            elementX += width / 2 + 10;
            return obj;

        }
        /// <summary>
        /// Starts a new row: back to initialX, 60 units lower.
        /// </summary>
        private static void hr()
        {
            elementX = initialX;
            elementY -= 60;
        }

        //生成一个物品
        public static void SpawnItem(Relic item)
        {
            // Adds the relic to the current player, passing null as the second argument; the
            // dialog's action button in container calls this.
            Game.Get().GetPlayer().AddRelic(item, null);
        }

        /// <summary>
        /// True only when a player exists; every refresh path checks this before container, since
        /// GetItemData reads the player's relic pool.
        /// </summary>
        private static bool TryGetData()
        {
            //获取信息
            if (Game.Get().GetPlayer() == null)
            {
                return false;
            }
            else return true;   
        }

        private static List<Relic> GetItemData()
        {
            List<Relic> myList = new List<Relic>();
            // Only the dictionary's values are used.
            var dict = Game.Get().GetPlayer().RelicPool.GetRelics();

            foreach (var d in dict)
            {
                // Relics whose name still begins with "Relic/IDS" are left out of the list.
                if (!GetItemName(d.Value).StartsWith("Relic/IDS"))
                {
                        myList.Add(d.Value);
                }
                
            }

            Debug.Log($"ZG:全物品数量:{myList.Count}");

            // The search filter runs before paging, so page counts reflect matches only.
            if (searchText != "")
            {
                myList = FilterItemData(myList);
            }
            

            List<Relic> returnList = new List<Relic>();
            // Page 2 covers indices 15 to 29. Indices past the end are skipped, so the last page
            // may be short and a page beyond the end is empty.
            int startIndex = (page - 1) * RelicWindow.pageSize;
            int endIndex = startIndex + RelicWindow.pageSize;
            for (int i = startIndex; i < endIndex; i++)
            {
                if (i < myList.Count)
                {
                    returnList.Add(myList[i]);
                }
            }

            // The page count is rounded up: 31 relics give 3 pages, 30 give 2, and 0 give 0.
            if (myList.Count % RelicWindow.pageSize != 0) maxPage = (myList.Count / RelicWindow.pageSize) + 1;
            else maxPage = myList.Count / RelicWindow.pageSize;

            return returnList;

        }
        /// <summary>
        /// Spaces are stripped from the search text only, and matching is a case-sensitive
        /// substring test on name or description, so "fire ball" matches a name containing
        /// "fireball".
        /// </summary>
        private static List<Relic> FilterItemData(List<Relic> dataList)
        {
            //筛选
            if (searchText == "")
            {
                return dataList;
            }
            else
            {
                List<Relic> returnValue = new List<Relic>();
                foreach (var data in dataList)
                {
                    string name = GetItemName(data);
                    string description = GetItemDescription(data);

                    if (name.Contains(searchText.Replace(" ", "")) || description.Contains(searchText.Replace(" ", "")))
                    {
                        returnValue.Add(data);
                    }
                }
                return returnValue;

            }

        }

        //其他支持程序
        static GameObject m_tooltipPrefab = null;
        private static string GetItemName(Relic item)
        {
            return item.Name;
        }
        private static string GetItemDescription(Relic item)
        {
            // This same description text drives both search matching and the dialog tooltip.
            return item.GetDescription(true, true, true);
        }

        
        private static Sprite GetItemIcon(Relic item)
        {
            // Each call instantiates the merchant relic prefab and sets it up at price 0 with
            // enough gold. It then points the sprite bank at a path built from OriginalName,
            // lower-cased with spaces turned into underscores, so "Fire Ball" becomes
            // "Images/Relics/fire_ball". The copy is destroyed either way. It returns null with an
            // error log if the bank is missing.
            GameObject InstantiateRelicUI = Resources.Load<GameObject>("CombatObjects/RelicUIInMerchant");
            LocMerchant.RelicInfo newRelicInfo = default(LocMerchant.RelicInfo);
            newRelicInfo.Relic = item;
            newRelicInfo.EnoughGold = true;
            newRelicInfo.Price = 0;
            var newItem = UnityEngine.Object.Instantiate(InstantiateRelicUI);
            var relicInMerchant = newItem.GetComponent<RelicInMerchant>();
            relicInMerchant.SetRelic(newRelicInfo);
            string s = "Images/Relics/" + item.OriginalName.ToLower().Replace(" ", "_");
            var spriteBank = newItem.GetComponent<ResourceBankSprite>();
            if (spriteBank)
            {
                spriteBank.SpriteKey = s;
                UnityEngine.Object.Destroy(newItem);
                return spriteBank.spriteData;
            }
            else
            {
                Debug.LogError("NULL Sprite Bank");
                UnityEngine.Object.Destroy(newItem);
                return null;
            }
        }

    }
}
