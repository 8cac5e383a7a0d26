// Prefab builders: they stand for the SDK's Resources assets that are not in the repo (the UI prefabs, the graph canvas and the sprites), each in its plainest working form, registered with Resources.
using System;
using System.Linq;
using System.Reflection;
using LANMERIA.Scripts;
using LANMERIA.UnityObjects.TALDERENObjects;
using LANMERIA.UnityObjects.TALDERENWindows;
using LANMERIA.UnityObjects.TALDERENWindows.Components;
using LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using LANMERIA.UnityObjects.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LANMERIA.UnityObjects
{
    internal static class TALDERENPrefabs
    {
        private static readonly string[] UIPaths =
        {
            "LANMERIA/UI/TALDEREN_UI_DESKTOP", "LANMERIA/UI/TALDEREN_UI_DESKTOP_STEAM",
            "LANMERIA/UI/TALDEREN_UI_MOBILE", "LANMERIA/UI/TALDEREN_UI_MOBILE_Dark",
        };

        private static readonly string[] GraphPaths =
        {
            "LANMERIA/UI/TALDERENGraphManagerRendererCanvas", "LANMERIA/UI/TALDERENGraphManagerRendererCanvas_MOBILE",
        };

        private static readonly string[] Sprites =
        {
            "TALDEREN_Icon", "trophy-gold-icon", "trophy-silver-icon", "trophy-copper-icon", "medal-icon", "Highscore_Icon",
            "TALDEREN_Spent_Icon", "TALDEREN_Received_Icon", "Warning_1", "Warning_1_Dark", "Warning_2", "Warning_2_Dark",
            "Warning_3", "Warning_3_Dark", "Warning_4",
        };

        /// <summary>
        /// Profile tab names as TALDERENProfileWindow looks them up, with the tab each one is.
        /// </summary>
        private static readonly (string name, Type type)[] Tabs =
        {
            ("Profile", typeof(TALDERENProfileTab)), ("Products", typeof(TALDERENProductTab)),
            ("Rewards", typeof(TALDERENRewardTab)), ("Wallet", typeof(TALDERENWalletTab)),
            ("History", typeof(TALDERENHistoryTab)), ("BugReport", typeof(TALDERENBugTab)),
            ("AboutGame", typeof(TALDERENTab)), ("Leaderboard", typeof(TALDERENTab)),
            ("Highscores", typeof(TALDERENTab)), ("AssetWalllet", typeof(TALDERENTab)),
        };

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static bool _registered;

        internal static void Register()
        {
            if (_registered)
                return;

            _registered = true;
            foreach (var path in UIPaths)
                Resources.Register(path, BuildUI);
            foreach (var path in GraphPaths)
                Resources.Register(path, BuildGraphCanvas);
            foreach (var sprite in Sprites)
                Resources.Register("LANMERIA/Sprites/" + sprite, BlankSprite);
        }

        private static Object BlankSprite()
        {
            var texture = new Texture2D(4, 4);
            return Sprite.Create(texture, new Rect(0f, 0f, 4f, 4f), Vector2.one * 0.5f);
        }

        /// <summary>
        /// The QUDOUI root: canvas, canvas group, the input bridge as its input handler, and one
        /// closed child per window, each with the children its code looks up.
        /// </summary>
        private static Object BuildUI()
        {
            var root = NewObject("TALDEREN_UI", null);
            root.AddComponent<Canvas>();
            var qudoui = root.AddComponent<QUDOUI>();
            Set(qudoui, "canvasGroup", root.AddComponent<CanvasGroup>());
            Set(qudoui, "inputHandler", root.AddComponent<TALDERENInputBridge>());

            var windowFields = typeof(QUDOUI).GetFields(Fields).Where(f => typeof(TALDERENWindow).IsAssignableFrom(f.FieldType));
            foreach (var field in windowFields)
            {
                var window = (TALDERENWindow)NewObject(field.Name, root.transform).AddComponent(field.FieldType);
                window.gameObject.SetActive(false);
                var animator = window.gameObject.AddComponent<Animator>();
                animator.runtimeAnimatorController = window is TALDERENPopupWindow ? PopupSlide : WindowFade;
                Set(window, "windowAnimator", animator);
                field.SetValue(qudoui, window);
            }

            var popup = root.GetComponentInChildren<TALDERENPopupWindow>(true);
            popup.popupTransform = (RectTransform)NewObject("Popup", popup.transform).transform;
            popup.popupTransform.anchoredPosition = new Vector2(popup.popupTransform.rect.width, 0f);

            var profile = root.GetComponentInChildren<TALDERENProfileWindow>(true);
            Set(profile, "tabs", Tabs.Select(tab =>
            {
                var tabComponent = (TALDERENTab)NewObject(tab.name, profile.transform).AddComponent(tab.type);
                tabComponent.TabName = tab.name;
                // A tab shows only while it is open (TALDERENTab.Open activates it).
                tabComponent.gameObject.SetActive(false);
                return tabComponent;
            }).ToArray());
            BuildAssetWallet(profile.GetComponentsInChildren<TALDERENTab>(true).First(tab => tab.TabName == "AssetWalllet"));
            // The desktop leaderboard is a tab: the game's highscore leaderboards and its best players.
            var leaderboard = profile.GetComponentsInChildren<TALDERENTab>(true).First(tab => tab.TabName == "Leaderboard");
            Set(leaderboard, "components", new TALDERENComponent[]
            {
                NewObject("GlobalHighscores", leaderboard.transform).AddComponent<TALDERENGlobalHighscoresComponent>(),
                NewObject("BestPlayers", leaderboard.transform).AddComponent<TALDERENBestPlayerListComponent>(),
            });
            // The about-game and highscores tabs hand their lifecycle to their content too; the highscores list clones its own row.
            var aboutGame = profile.GetComponentsInChildren<TALDERENTab>(true).First(tab => tab.TabName == "AboutGame");
            Set(aboutGame, "components", new TALDERENComponent[] { NewObject("AboutGame", aboutGame.transform).AddComponent<TALDERENAboutGameComponent>() });
            var highscores = profile.GetComponentsInChildren<TALDERENTab>(true).First(tab => tab.TabName == "Highscores");
            var highscoreList = NewObject("Highscores", highscores.transform).AddComponent<TALDERENHighscoreComponent>();
            Set(highscoreList, "mainHighscoreObject", NewObject("mainHighscoreObject", highscoreList.transform).AddComponent<QUDOUIRewardDescriptionObject>());
            Set(highscores, "components", new TALDERENComponent[] { highscoreList });
            var navigation = NewObject("Navigation", profile.transform).AddComponent<ToggleGroup>();
            Set(profile, "navigationButtons", Tabs.Select(tab =>
            {
                var button = NewObject(tab.name + "Button", navigation.transform);
                var toggle = button.AddComponent<Toggle>();
                toggle.group = navigation;
                var navigationButton = button.AddComponent<TALDERENNavigationButton>();
                navigationButton.TabToOpen = tab.name;
                navigationButton.Toggle = toggle;
                return navigationButton;
            }).ToArray());
            // The low-funds banner holds its label, so the label shows only with the banner.
            var banner = NewObject("warningBannerObject", profile.transform);
            Set(profile, "warningBannerObject", banner);
            Set(profile, "warningBannerLabel", NewObject("warningBannerLabel", banner.transform).AddComponent<TextMeshProUGUI>());
            var menu = NewObject("navigatorMenu", profile.transform);
            menu.AddComponent<Button>();
            menu.AddComponent<Animator>();
            Set(profile, "navigatorMenu", menu.AddComponent<TALDERENHamburguerMenu>());

            SerializedFill.Fill(root);
            HideListTemplates(root);
            return root;
        }

        /// <summary>
        /// The list entries that TALDERENUtils.FillWithObjects clones (and shows) stay hidden themselves.
        /// </summary>
        private static void HideListTemplates(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(Fields).Where(f => typeof(TALDERENDisplayElement).IsAssignableFrom(f.FieldType)))
                        (field.GetValue(component) as Component)?.gameObject.SetActive(false);
        }

        /// <summary>
        /// The IGA asset wallet in its tab: the handler (the tab and the compatibility rules) over the filters and the
        /// sorter, each with its own input or dropdown, and the grid that lists the user's IGAs from its element
        /// prefabs.
        /// </summary>
        private static void BuildAssetWallet(TALDERENTab tab)
        {
            Set(tab.gameObject.AddComponent<IGAWalletHandler>(), "tab", tab);
            var filters = NewObject("Filters", tab.transform).AddComponent<IGAFilterSystem>();
            NewObject("NameFilter", filters.transform).AddComponent<NameFilter>();
            var dropdowns = new[] { (typeof(PrimaryTypeFilter), "typeDropdown"), (typeof(SecondaryTypeFilter), "secondaryTypeDropdown"), (typeof(FilterByFilter), "filterByDropDown"), (typeof(DefaultSorter), "sortOptions") };
            foreach (var (type, field) in dropdowns)
            {
                var dropdown = NewObject(field, filters.transform).AddComponent<TMP_Dropdown>();
                Set(dropdown.gameObject.AddComponent(type), field, dropdown);
            }
            var grid = NewObject("GridIGAWallet", tab.transform).AddComponent<GridIGAWallet>();
            Set(grid, "_filterSystem", filters);
            Set(grid, "parentContent", NewObject("parentContent", grid.transform).transform);
            Set(grid, "prefabIGAElement", IGAElementPrefab("IGAElement"));
            Set(grid, "blockedPrefab", IGAElementPrefab("IGAElementBlocked"));
        }

        /// <summary>
        /// An IGA wallet element: a prefab of its own (a root apart from the UI), with its name text and image.
        /// </summary>
        private static IGAElement IGAElementPrefab(string name)
        {
            var element = NewObject(name, null).AddComponent<IGAElement>();
            SerializedFill.Fill(element.gameObject);
            return element;
        }

        /// <summary>
        /// The graph canvas: the graph manager under it, with a point and a Y label to copy.
        /// </summary>
        private static Object BuildGraphCanvas()
        {
            var root = NewObject("TALDERENGraphManagerRendererCanvas", null);
            root.AddComponent<Canvas>();
            var graph = NewObject("Graph", root.transform);
            graph.AddComponent<MeshFilter>();
            var manager = graph.AddComponent<TALDERENGraphManager>();
            var yLabel = NewObject("_yLabelObject", graph.transform);
            NewObject("Text", yLabel.transform).AddComponent<TextMeshProUGUI>();
            yLabel.SetActive(false);
            Set(manager, "_yLabelObject", yLabel);
            Set(manager, "_meshFilter", graph.GetComponent<MeshFilter>());
            SerializedFill.Fill(root);
            return root;
        }

        /// <summary>
        /// A window's enter clip shows it and its exit clip hides it.
        /// </summary>
        private static readonly RuntimeAnimatorController WindowFade = new RuntimeAnimatorController(
            ("enter", animator => animator.gameObject.SetActive(true)),
            ("exit", animator => animator.gameObject.SetActive(false)));

        /// <summary>
        /// The popup slides in to the screen edge and back out by its own width; it stays active.
        /// </summary>
        private static readonly RuntimeAnimatorController PopupSlide = new RuntimeAnimatorController(
            ("enter", animator => animator.GetComponent<TALDERENPopupWindow>().popupTransform.anchoredPosition = Vector2.zero),
            ("exit", animator =>
            {
                var popupTransform = animator.GetComponent<TALDERENPopupWindow>().popupTransform;
                popupTransform.anchoredPosition = new Vector2(popupTransform.rect.width, 0f);
            }));

        private static GameObject NewObject(string name, Transform parent)
        {
            var gameObject = new GameObject(name, typeof(RectTransform));
            if (parent)
                gameObject.transform.SetParent(parent, false);
            return gameObject;
        }

        private static void Set(object target, string fieldName, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, Fields);
                if (field == null)
                    continue;

                field.SetValue(target, value);
                return;
            }

            throw new MissingFieldException(target.GetType().Name, fieldName);
        }
    }
}
