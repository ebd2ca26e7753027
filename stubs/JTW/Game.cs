/*
 * Stand-in for the card game's own code (namespace JTW), not the game: a relic pool, a run's player,
 * and the two prefabs that the mod loads. The host fills the pool and starts the run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JTW
{
    public class Game
    {
        static readonly Game instance = new Game();
        Player player;
        public readonly RelicPool RelicPool = new RelicPool();

        Game()
        {
            var tooltip = new GameObject("TooltipText");
            tooltip.AddComponent<TooltipTextScript>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(tooltip.transform, false);
            Resources.Add("UI/TooltipText", tooltip);
            var relicUI = new GameObject("RelicUIInMerchant");
            relicUI.AddComponent<RelicInMerchant>();
            relicUI.AddComponent<ResourceBankSprite>();
            Resources.Add("CombatObjects/RelicUIInMerchant", relicUI);
        }

        public static Game Get() => instance;

        // Null until a run starts.
        public Player GetPlayer() => player;

        public void StartRun() => player = new Player { RelicPool = RelicPool };
    }

    public class Player
    {
        public RelicPool RelicPool;
        public readonly List<Relic> Relics = new List<Relic>();

        public void AddRelic(Relic relic, object source) => Relics.Add(relic);
    }

    public class RelicPool
    {
        readonly Dictionary<string, Relic> relics = new Dictionary<string, Relic>();

        public void Add(Relic relic) => relics[relic.OriginalName] = relic;

        public Dictionary<string, Relic> GetRelics() => relics;
    }

    public class Relic
    {
        public string OriginalName, Name, Description;

        public string GetDescription(bool a, bool b, bool c) => Description;
    }

    public class LocMerchant : MonoBehaviour
    {
        public struct RelicInfo
        {
            public Relic Relic;
            public bool EnoughGold;
            public int Price;
        }
    }

    public class RelicInMerchant : MonoBehaviour
    {
        public LocMerchant.RelicInfo Info;

        public void SetRelic(LocMerchant.RelicInfo info) => Info = info;
    }

    public class ResourceBankSprite : MonoBehaviour
    {
        public string SpriteKey;

        // The game's art is not here: a blank placeholder named after the key.
        public Sprite spriteData
        {
            get
            {
                var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = SpriteKey;
                return sprite;
            }
        }
    }

    public class TooltipTextScript : MonoBehaviour
    {
        public class PopupTextLayoutInfo { }

        public Vector2 CustomAnchorPoint = new Vector2(0.5f, 0.5f);

        public void SetText(string text, PopupTextLayoutInfo layout) => gameObject.GetComponentInChildren<Text>().text = text;
        public void SetFontSize(int size) => gameObject.GetComponentInChildren<Text>().fontSize = size;
        public void ShowTooltip(bool show, float delay) => gameObject.SetActive(show);
    }
}
