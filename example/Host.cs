// The host: does the engine's part for the game. It builds the scene the views need (a GameObject per view
// with a child per public UI field, named as the field), runs the MonoBehaviour lifecycle and reads the
// player's lines from standard input, printing what changed for the player after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BrataRen.CityMerge;
using BrataRen.CityMerge.UI;
using BrataRen.CityMerge.UI.Views;
using BrataRen.Framework.DataBinding.Core;
using BrataRen.Framework.DataBinding.UnityComponents;
using BrataRen.Framework.UI;
using Game.Scripts.Controllers.UI.Panels;
using Game.Scripts.UI.InGamePanels;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    private static MergeCityNavigationController navigation;

    public static void BuildScene()
    {
        new GameObject("start").AddComponent<GameStart>();
        navigation = new GameObject("navigation").AddComponent<MergeCityNavigationController>();
        AddFields(navigation);
        navigation.views.AddRange(new UIView[]
        {
            View<SettingsView>("settings_panel"), View<RateUsPanelView>("rate_us"), View<DoubledPanelView>("doubled_panel"),
            View<DiamondPanelView>("diamond_panel"), View<CurrShopRedirectPanelView>("currency_redirect_shop_view"),
            WithList(View<CurrencyShopPanelView>("currency_shop_view"), "ui.currencyshop.items"),
            View<RemoveAdsPanelView>("remove_ads_popup"), View<StarterPackPanelView>("starter_pack_panel"),
            WithList(View<ShopPanelView>("shop_panel_view"), "ui.shop.items"),
            WithList(View<ShopPanelView>("shop_panel_view_Second"), "ui.shop.items"),
            WithList(View<ShopPanelView>("shop_panel_view_Third"), "ui.shop.items"),
            View<PrestigePanelView>("prestige_panel"), View<InfoPanelView>("info_panel"), View<UIView>("loading_panel"),
            View<WarningPanelView>("warning_panel"), View<UIView>("prestige_accept_panel"), View<BottomPanelView>("bottom_panel", true)
        });
        // Steps one frame of zero length, so everything is built before the first input line is
        // read.
        Engine.Frame(0);
    }

    private static T View<T>(string viewId, bool shown = false) where T : UIView
    {
        var gameObject = new GameObject(viewId);
        // The object is inactive while the view is added and filled in, so Unity defers the view's
        // Awake and OnEnable until viewId and its fields are set.
        gameObject.SetActive(false);
        var view = gameObject.AddComponent<T>();
        view.viewId = viewId;
        AddFields(view);
        // Only views built with shown stay active; the rest stay hidden until pushed.
        gameObject.SetActive(shown);
        return view;
    }

    private static void AddFields(Component component)
    {
        // && binds tighter than ||, so every GameObject field gets a child, as does every
        // Component field except ListComponentBinding, which WithList adds itself.
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(ListComponentBinding)))
        {
            var child = new GameObject(field.Name);
            child.transform.SetParent(component.transform);
            // Transform fields take the child's own transform, since a GameObject already has its
            // one Transform.
            field.SetValue(component, field.FieldType == typeof(GameObject) ? child
                : typeof(Transform).IsAssignableFrom(field.FieldType) ? child.transform : child.AddComponent(field.FieldType));
        }
    }

    private static T WithList<T>(T view, string listPath) where T : UIView
    {
        // Requires a public GameObject field named shopItemRoot on the view; without it GetValue
        // is called on null and throws.
        var root = (GameObject)typeof(T).GetField("shopItemRoot").GetValue(view);
        var binding = root.AddComponent<ListComponentBinding>();
        binding.listPath = listPath;
        binding.itemTemplate = new GameObject("itemTemplate");
        binding.itemTemplate.SetActive(false);
        binding.itemTemplate.transform.SetParent(root.transform);
        var item = binding.itemTemplate.AddComponent<ShopItemController>();
        AddFields(item);
        item.NewImage.SetActive(false);
        // Views with no shopListComponentBinding field just skip this step.
        typeof(T).GetField("shopListComponentBinding")?.SetValue(view, binding);
        return view;
    }

    private static Dictionary<string, (bool, string)> Shown()
    {
        // ToDictionary throws on a repeated path, so sibling objects must have distinct names.
        return navigation.views.Select(v => v.transform).Append(navigation.prestigeButton.transform)
            .SelectMany(v => v.GetComponentsInChildren<Transform>(true))
            .ToDictionary(Path, t => (t.gameObject.activeSelf, t.GetComponent<Text>()?.text ?? t.GetComponent<TMPro.TextMeshProUGUI>()?.text ?? t.GetComponent<Image>()?.sprite?.name));
    }

    /// <summary>
    /// Example: the template of the second shop becomes
    /// "shop_panel_view_Second/shopItemRoot/itemTemplate".
    /// </summary>
    private static string Path(Transform transform)
    {
        return transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;
    }

    public static void Run(string line)
    {
        var before = Shown();
        // At most two parts, so "tap a/b c" keeps "a/b c" whole; open, tap and wait need the
        // second part.
        var words = line.Split(' ', 2);
        switch (words[0])
        {
            case "open":
                navigation.PushView(words[1], false);
                break;
            case "tap":
                // GameObject.Find only finds active objects, so a hidden button reports nothing to
                // tap.
                var target = GameObject.Find(words[1]);
                if (target?.GetComponent<Button>() != null)
                {
                    target.GetComponent<Button>().onClick.Invoke();
                }
                else if (target?.GetComponent<Toggle>() != null)
                {
                    // Setting isOn to a new value raises the toggle's onValueChanged, as a real
                    // tap would.
                    target.GetComponent<Toggle>().isOn = !target.GetComponent<Toggle>().isOn;
                }
                else
                {
                    Console.WriteLine("Nothing to tap at " + words[1]);
                }
                break;
            case "wait":
                // The bound is in tenths of a second and rounds up: "wait 0.25" runs 3 frames, 0.3
                // seconds.
                for (var i = 0; i < float.Parse(words[1], CultureInfo.InvariantCulture) * 10; i++)
                {
                    Engine.Frame(0.1f);
                }
                break;
            default:
                Console.WriteLine("Unknown line: " + line);
                break;
        }
        // One settling frame, so the report shows the state after the line's effects.
        Engine.Frame(0);
        foreach (var (path, (active, text)) in Shown())
        {
            var known = before.TryGetValue(path, out var was);
            // A new object is reported only when its parent existed before, so a new subtree shows
            // up once, at its top.
            if (known ? was.Item1 != active : active && before.ContainsKey(path[..path.LastIndexOf('/')]))
            {
                Console.WriteLine((active ? "Shown: " : "Hidden: ") + path);
            }
            // Content that is new since the last line compares against null, so new text is
            // printed.
            if (text != (known ? was.Item2 : null))
            {
                Console.WriteLine("Content: " + path + " = " + text);
            }
        }
    }

    public static void Main()
    {
        BuildScene();
        // Needs the "gamedata" context, which GameDataContext's constructor registers during boot,
        // so this follows BuildScene.
        ContextManager.Inst["gamedata"].ValueChanged += (path, value) => Console.WriteLine("gamedata " + path + " = " + JsonConvert.SerializeObject(value));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
        // Saves the prefs once, after input ends.
        PlayerPrefs.Save();
    }
}
