// The scenes the code loads by name, in their plainest working form: builders that create each scene's root objects
// and set the links the stand-in's fill cannot make (scenes are engine assets, not in the repo). The first scene is the garage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenveNix.NFTCommon.Components;
using FenveNix.UI;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenveNix.Host
{
    internal static class Scenes
    {
        internal const string First = "Main";
        /// <summary>The weapon sample game, the scene DevSampleManager names; started by name from the host.</summary>
        internal const string WeaponSample = "WeaponSampleGame";

        internal static void Register()
        {
            SceneManager.RegisterScene(First, Garage);
            // The guide parts the type data places in the editor (their art is not in the repo): a small marker each,
            // carrying the DefaultModel of its type as the prefab does.
            foreach (DefaultModelsType type in Enum.GetValues(typeof(DefaultModelsType)))
                Resources.Register("FenveNix/GuidePart/" + type, () =>
                {
                    GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    marker.AddComponent<DefaultModel>().modelType = type;
                    return marker;
                });
            SceneManager.RegisterScene("NFTEditorScene", Editor);
            SceneManager.RegisterScene("IGAPreview", Preview);
            SceneManager.RegisterScene("SdkExample", SdkExampleScene);
            foreach (string world in new[] { "Preview3DWorld", "PreviewTopDownWorld", "PreviewSideWorld" })
                SceneManager.RegisterScene(world, () => World(world));
            SceneManager.RegisterScene(WeaponSample, WeaponSampleGame);
            // The editor lives in a scene of its own: the garage's links to it are made when it loads.
            SerializedFill.LeaveNone(typeof(HierarchyManager), "_editor");
            SerializedFill.LeaveNone(typeof(HierarchyController), "editor");
            SerializedFill.LeaveNone(typeof(Save_Load), "editorNft");
            // and the editor's links to the garage's views are made by those views.
            SerializedFill.LeaveNone(typeof(NftEditor), "Inspector", "hierarchyManager", "objectSelector", "toggleManager", "defaultModelsController", "ToolManager");
            SerializedFill.LeaveNone(typeof(DefaultModelHandler), "guideInspector", "guideHierarchy");
            // What the editor and the guide step hold while they run (selection, hover, drag, the rows' models) is None in the
            // scenes and prefabs; the colour picker is handed the editor's gizmo by the editor.
            SerializedFill.LeaveNone(typeof(HandleEditorSelection), "lockedSelectedObject", "_hoveredObject", "_lastHoveredObject", "MiddlePoint");
            SerializedFill.LeaveNone(typeof(HierarchyController), "currentDragging", "currentHover", "currentHoverDragging", "lastHoverDragging", "currentSingleSelected");
            SerializedFill.LeaveNone(typeof(HierarchyEntry), "controller", "Model", "linkedGameobject", "currentRoot");
            SerializedFill.LeaveNone(typeof(onLine), "controller");
            SerializedFill.LeaveNone(typeof(InspectorElement), "currentSelectedModel", "LastSelectedModel");
            SerializedFill.LeaveNone(typeof(NftEditor), "BackSaveCurrentNft");
            SerializedFill.LeaveNone(typeof(TogglesManager), "currenBorder", "currentState");
            SerializedFill.LeaveNone(typeof(DefaultModelHandler), "currentHover", "currentSelected");
            SerializedFill.LeaveNone(typeof(GuideEntry), "guideHierarchy", "GuideModel");
            SerializedFill.LeaveNone(typeof(TS.ColorPicker.ColorPicker), "gizmoController");
            // The editor camera's orbit controller is added to the camera when first asked for.
            SerializedFill.LeaveNone(typeof(CameraManager), "blenderCamera");
            // A breadcrumb step is linked to its breadcrumb and view by the breadcrumb.
            SerializedFill.LeaveNone(typeof(RoudToggleInfo), "_currentView", "breadcrumbController");
            // The chosen puppet's model is made when a puppet is chosen.
            SerializedFill.LeaveNone(typeof(ChoosePuppetView), "currentPuppetGameobject");
        }

        private static void Garage()
        {
            New("EventSystem", null, typeof(EventSystem));
            Transform canvas = New("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(ViewController)).transform;
            New("HoverControllerLock", canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(HoverControllerLock));
            // The hover mark goes back under the canvas it is in when a hover ends.
            New("HoverController", canvas, typeof(RectTransform), typeof(HoverController)).GetComponent<HoverController>().rootTransform = (RectTransform)canvas;
            canvas.GetComponentInChildren<HoverControllerLock>().rootTransform = (RectTransform)canvas;
            var tooltip = New("TooltipController", canvas, typeof(RectTransform), typeof(CanvasGroup), typeof(TooltipController));
            New("Text", tooltip.transform, typeof(RectTransform), typeof(TextMeshProUGUI));
            var header = New("Header", canvas, typeof(RectTransform)).AddComponent<HeaderComponent>();
            Set(header, "quitButton", NewButton("quitButton", header.transform, false));
            SaveButton(header);
            var main = New("MainContent", canvas, typeof(RectTransform)).AddComponent<MainView>();
            var garage = New("GarageContent", canvas, typeof(RectTransform)).AddComponent<GarageManager>();
            var preview = New("PreviewNftView", canvas, typeof(RectTransform)).AddComponent<PreviewNftView>();

            // The creation steps in the order the wizard walks them (GarageManager.TextToVerify: 0 primary type, 1 secondary
            // type, 2 name, 3 puppet, 4 mesh; then the editor, the guides, the reference objects, the properties, the review).
            Transform steps = New("Steps", garage.transform, typeof(RectTransform)).transform;
            garage.nftCreationSteps = new List<ValidatableView>
            {
                Step<ChoosePrimaryTypeView>("ChoosePrimaryType", steps), Step<ChooseSecondaryTypeView>("ChooseSecondaryType", steps),
                Step<NamingNftView>("NamingNft", steps), Step<ChoosePuppetView>("ChoosePuppet", steps), Step<MeshImportView>("MeshImport", steps),
                Step<EditorView>("EditorContent", steps), Step<GuideSetupView>("GuideSetup", steps), Step<NftObjectsView>("NftObjects", steps),
                Step<PropertyPointsView>("PropertyPoints", steps), Step<ReviewView>("Review", steps),
            };

            // One coach mark screen for the main view and one per step.
            var coachMarks = New("CoachMarkController", canvas, typeof(RectTransform)).AddComponent<CoachMarkController>();
            Set(coachMarks, "CoachMarkScreens", Enumerable.Range(0, garage.nftCreationSteps.Count + 1).Select(i => CoachMarks(i, coachMarks)).ToList());

            // The hamburger menu: its buttons under the menu root, the preferences on their own screen.
            var menu = New("Menu", canvas, typeof(RectTransform), typeof(MenuSaveController)).AddComponent<MenuController>();
            menu.MenuRoot = New("MenuRoot", menu.transform, typeof(RectTransform), typeof(MouseChecker));
            Set(menu, "preferenceButton", NewButton("preferenceButton", menu.MenuRoot.transform));
            Set(menu, "TutorialButton", NewButton("TutorialButton", menu.MenuRoot.transform));
            var preferences = New("PreferenceScreen", menu.transform, typeof(RectTransform));
            preferences.SetActive(false);
            Set(menu, "PreferenceScreen", preferences);
            New("PreferenceController", preferences.transform, typeof(RectTransform), typeof(PreferenceController));
            MenuWires(menu, main, garage, preferences);

            // Last under the canvas, so the views and the header have woken when its Awake shows the main view.
            var window = New("GarageWindow", canvas, typeof(RectTransform)).AddComponent<GarageWindow>();
            window.appSettings = ScriptableObject.CreateInstance<TALDERENAppSettings>();
            window.appSettings.QuickLinks = new List<SimpleFileBrowserQuickLink>();
            window.mainContentObject = main;
            window.GarageContentObject = garage;
            window.previewNFTContentObject = preview;
            window.alertWindow = Prefab("FenveNix/AlertWindow", AlertPrefab).GetComponent<AlertWindow>();
            var inspector = New("Inspector", garage.nftCreationSteps[5].transform, typeof(RectTransform)).AddComponent<InspectorElement>();
            inspector.colorPicker = New("colorPicker", inspector.transform, typeof(RectTransform), typeof(TS.ColorPicker.ColorPicker));
            inspector.colorPicker.SetActive(false);
            Set(window, "CreateInspector", inspector);

            New("LoginController", null, typeof(LoginController));
            SdkButtons(header.transform);
            New("Save_Load", null, typeof(Save_Load));
            New("InteractionManager", null, typeof(InteractionManager));
            New("MemoryUsageManager", null, typeof(MemoryUsageManager));

            // The prefabs the wizard instantiates.
            garage.nftCreationBreadcrumb = New("Breadcrumb", garage.transform, typeof(RectTransform)).AddComponent<BreadcrumbController>();
            garage.nftCreationBreadcrumb.breadCrumbToggleBase = Prefab("FenveNix/BreadcrumbToggle", BreadcrumbTogglePrefab).GetComponent<Toggle>();
            var typeToggle = Prefab("FenveNix/NftTypeToggle", TypeTogglePrefab).GetComponent<NftTypeToggle>();
            var secondary = (ChooseSecondaryTypeView)garage.nftCreationSteps[1];
            secondary.nftTypeToggleBase = typeToggle;
            secondary.thirdTypeView = New("thirdTypeView", secondary.transform, typeof(RectTransform)).AddComponent<ThirdTypeView>();
            secondary.thirdTypeView.nftTypeToggleBase = typeToggle;
            secondary.thirdTypeView.gameObject.SetActive(false);
            CreationWizard(garage, typeToggle);
            var points = (PropertyPointsView)garage.nftCreationSteps[8];
            points.sensitiveManager = New("sensitiveManager", points.transform, typeof(RectTransform)).AddComponent<SensitiveContentManager>();
            points.sensitiveManager.sensitiveContentTag = Prefab("FenveNix/SensitiveContentTag", SensitiveTagPrefab);
            EditorSteps(garage);
            ObjectsPointsReview(garage);
            ReviewPreviewButton((ReviewView)garage.nftCreationSteps[9]);
            LinkAssets(Resources.Load<IGADataInformations>("FenveNix/IGA Data"), Puppets(), Resources.Load<TagsData>("IGA_Tags_Sensitive"),
                Resources.Load<PropertiesSettings>("IGAPropertysSettings"));
            foreach (InspectorTransformLocker locker in canvas.GetComponentsInChildren<InspectorTransformLocker>(true))
                Set(locker, "LockerSprites", new[] { BlankSprite(), BlankSprite() });
        }

        /// <summary>The editor and guide steps' parts the fill cannot make: the hierarchies' row prefabs.</summary>
        private static void EditorSteps(GarageManager garage)
        {
            var hierarchies = New("HierarchyManager", garage.nftCreationSteps[5].transform, typeof(RectTransform)).AddComponent<HierarchyManager>();
            hierarchies.hierarchyElementPrefab = Prefab("FenveNix/HierarchyEntry", () =>
            {
                // A row: the button that selects it, with the object's name on it (hovering it marks the row), and the drop lines
                // above and below it that show while a row is dragged.
                var row = New("HierarchyEntry", null, typeof(RectTransform)).AddComponent<HierarchyEntry>();
                Button button = NewButton("GeneralButton", row.transform);
                Set(row, "GeneralButton", button);
                row.hoverElement = button.gameObject.AddComponent<FenveNix.UI.HoverElement>();
                button.gameObject.AddComponent<HoverInformation>().entry = row;
                row.Lines = new List<onLine>();
                foreach (string line in new[] { "lineAbove", "lineBelow" })
                {
                    var drop = New(line, row.transform, typeof(RectTransform), typeof(Image)).AddComponent<onLine>();
                    drop.isUp = line == "lineAbove";
                    drop.gameObject.SetActive(false);
                    row.Lines.Add(drop);
                }
                row.hierarchyLabel = New("hierarchyLabel", button.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                return row.gameObject;
            });
            hierarchies.ObjecthierarchyElementPrefab = Prefab("FenveNix/ObjectHierarchyEntry", () => New("ObjectHierarchyEntry", null, typeof(RectTransform), typeof(ObjectHierarchyEntry)));

            // The inspector's panels (transform, colour, texture) in its content, whose background tells whether the pointer is on it.
            var inspector = garage.nftCreationSteps[5].GetComponentInChildren<InspectorElement>(true);
            inspector.content = New("content", inspector.transform, typeof(RectTransform));
            inspector.backgroundChecks = new List<InspectorBackground> { inspector.content.AddComponent<InspectorBackground>() };
            inspector.transformInspector = New("Transform_Inspector", inspector.content.transform, typeof(RectTransform)).AddComponent<Transform_Inspector>();
            inspector.textureInspector = New("Texture_Inspector", inspector.content.transform, typeof(RectTransform)).AddComponent<Texture_Inspector>();
            inspector.inspectorPropeties = new List<InspectorBase> { inspector.transformInspector,
                New("Color_Inspector", inspector.content.transform, typeof(RectTransform)).AddComponent<Color_Inspector>(), inspector.textureInspector };

            // The right-click tools: create (its name field opens beside the menu) or delete, undo, redo, select all. A new
            // object is made from a blank one.
            var toolsMenu = New("ToolsManager", garage.nftCreationSteps[5].transform, typeof(RectTransform)).AddComponent<ToolsManager>();
            toolsMenu.emptyGameobjectPrefab = Prefab("FenveNix/EmptyObject", () => New("GameObject", null));
            toolsMenu.ToolsRoot = New("ToolsRoot", toolsMenu.transform, typeof(RectTransform));
            toolsMenu.ColapseRoot = New("ColapseRoot", toolsMenu.transform, typeof(RectTransform));
            toolsMenu.ColapseRoot.SetActive(false);
            var create = HierarchyTool<Create_HierarchyTool>("create", toolsMenu.ToolsRoot.transform);
            create.CreateFieldScreen = New("CreateFieldScreen", toolsMenu.ColapseRoot.transform, typeof(RectTransform));
            toolsMenu.gameObjectName = New("gameObjectName", create.CreateFieldScreen.transform, typeof(RectTransform)).AddComponent<TMP_InputField>();
            Button confirm = NewButton("ConfirmButton", create.CreateFieldScreen.transform);
            Set(toolsMenu, "ConfirmButton", confirm);
            Set(create, "ConfirmButton", confirm);
            Set(create, "gameObjectName", toolsMenu.gameObjectName);
            Set(toolsMenu, "CreateContent", create.gameObject);
            Set(toolsMenu, "DeleteContent", HierarchyTool<Delete_HierarchyTool>("delete", toolsMenu.ToolsRoot.transform).gameObject);
            HierarchyTool<UndoTool>("undo", toolsMenu.ToolsRoot.transform);
            HierarchyTool<RedoTool>("redo", toolsMenu.ToolsRoot.transform);
            HierarchyTool<SelectAllTool>("selectAll", toolsMenu.ToolsRoot.transform);

            // The guide step: its guide parts' controller and list (a row per part, its walkthrough's Next, its Edit button);
            // its continue button goes on to the next step.
            var guide = (GuideSetupView)garage.nftCreationSteps[6];
            var guideRows = New("GuideHierarchy", guide.transform, typeof(RectTransform)).AddComponent<GuideHierarchy>();
            var guideRow = Prefab("FenveNix/GuideEntry", () =>
            {
                var row = New("GuideEntry", null, typeof(RectTransform)).AddComponent<GuideEntry>();
                foreach (string text in new[] { "GuideTitle", "GuideDescription" })
                    Set(row, text, New(text, row.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
                Set(row, "NextGuideButton", NewButton("NextGuideButton", New("ButtonContainer", row.transform, typeof(RectTransform)).transform));
                Set(row, "ButtonContainer", row.transform.Find("ButtonContainer").gameObject);
                return row.gameObject;
            }).GetComponent<GuideEntry>();
            Set(guide, "guideEntryPrefab", guideRow);
            Set(guideRows, "guidePrefab", guideRow);
            Set(New("DefaultModelsController", garage.transform).AddComponent<DefaultModelsController>(), "guideHierarchy", guideRows);
            // The guide step's own undo and redo (the right-click menu opens in the editor step only).
            HierarchyTool<UndoTool>("guideUndo", guide.transform);
            HierarchyTool<RedoTool>("guideRedo", guide.transform);
            Button next = NewButton("continueButton", guide.transform);
            Set(guide, "continueButton", next);
            next.onClick.AddListener(garage.NextStep);

            // The colour picker: a field for each of red, green, blue (0-255), its submit and cancel.
            var picker = inspector.colorPicker.GetComponent<TS.ColorPicker.ColorPicker>();
            var channels = New("_inputChannels", picker.transform, typeof(RectTransform)).AddComponent<TS.ColorPicker.InputColorChannels>();
            Set(picker, "_inputChannels", channels);
            Set(channels, "_inputs", new[] { "red", "green", "blue" }.Select(channel =>
            {
                var input = New(channel, channels.transform, typeof(RectTransform)).AddComponent<TS.ColorPicker.InputChannel>();
                Set(input, "_input", New(channel + "Input", input.transform, typeof(RectTransform)).AddComponent<TMP_InputField>());
                return input;
            }).ToArray());
            NewButton("submitColorButton", picker.transform).onClick.AddListener(picker.UI_Button_Submit);
            NewButton("cancelColorButton", picker.transform).onClick.AddListener(picker.UI_Button_Cancel);

            // The tools bar of the editor and guide steps: the move, rotate and scale tools (shown while something is selected)
            // with their step fields, the grid.
            var tools = New("TogglesManager", garage.transform, typeof(RectTransform)).AddComponent<TogglesManager>();
            var modelTools = New("toolsContent", tools.transform, typeof(RectTransform));
            Set(tools, "toolsContent", modelTools);
            tools.Toggles = new List<ToggleBase>
            {
                Tool<Translate_Toggle>("translate", modelTools.transform), Tool<Rotate_Toggle>("rotate", modelTools.transform),
                Tool<Scale_Toggle>("scale", modelTools.transform), Tool<Grid_Toggle>("grid", tools.transform),
            };

            // The editor step's tips: the gizmo's tip (its name as its text), hidden when the step opens and shown with the model tools.
            var tips = New("TipsController", garage.nftCreationSteps[5].transform, typeof(RectTransform)).AddComponent<TipsController>();
            Set(tips, "TipTransform", New("TipTransform", tips.transform, typeof(RectTransform)).transform);
            var gizmosTip = New("GizmosTip", tips.transform.GetChild(0), typeof(RectTransform)).AddComponent<GizmosTip>();
            gizmosTip.gameObject.AddComponent<TextMeshProUGUI>().text = gizmosTip.name;
            Set(tools.gameObject.AddComponent<TipManager>(), "ModelTools", new List<GameObject> { gizmosTip.gameObject });
        }

        private static T HierarchyTool<T>(string name, Transform parent) where T : HierarchyToolBase
        {
            var tool = New(name + "Tool", parent, typeof(RectTransform)).AddComponent<T>();
            tool.ClickButton = NewButton(name + "Button", tool.transform);
            return tool;
        }

        /// <summary>A tool: its button, and its step field that opens with the button beside it (and applies when left).</summary>
        private static ToggleBase Tool<T>(string name, Transform parent) where T : ToggleBase
        {
            var tool = New(name + "Tool", parent, typeof(RectTransform)).AddComponent<T>();
            tool.SwitchState = NewButton(name + "Button", tool.transform);
            tool.ColapseButton = NewButton(name + "StepButton", tool.transform);
            tool.ColapseContent = New(name + "Step", tool.transform, typeof(RectTransform));
            tool.ColapseContent.SetActive(false);
            tool.textField = New(name + "StepInput", tool.ColapseContent.transform, typeof(RectTransform)).AddComponent<TMP_InputField>();
            tool.ColapseButton.onClick.AddListener(tool.ColapseState);
            tool.textField.onEndEdit.AddListener(tool.OnValueChangeInStepInputField);
            return tool;
        }

        private static Sprite BlankSprite() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));


        /// <summary>
        /// The editor's part of the header (shown while the editor view is open) holds the save button: it saves the project
        /// being built (Save_Load.EnableOverriteMsg, which asks before saving over the last save).
        /// </summary>
        private static void SaveButton(HeaderComponent header)
        {
            header.EditorContent = New("EditorContent", header.transform, typeof(RectTransform));
            header.EditorContent.SetActive(false);
            NewButton("saveButton", header.EditorContent.transform).onClick.AddListener(() => Save_Load.instance.EnableOverriteMsg());
        }

        /// <summary>The review step's preview button: the preview asks to save first (ReviewView.LoadPreviewMode).</summary>
        private static void ReviewPreviewButton(ReviewView review) => NewButton("previewButton", review.transform).onClick.AddListener(review.LoadPreviewMode);

        /// <summary>
        /// The SDK's login button in the header (it restores the saved session on start; a click opens login, or the
        /// user's profile window once logged in) and its bug reporting (F10): the SDK's prefab builders make its windows.
        /// </summary>
        private static void SdkButtons(Transform header)
        {
            var login = New("TALDERENLoginButton", header, typeof(RectTransform), typeof(Animator)).AddComponent<LANMERIA.UnityObjects.TALDERENLoginButton>();
            Set(login, "clickButton", NewButton("clickButton", login.transform));
            New("TALDERENBugReporting", null, typeof(LANMERIA.UnityObjects.TALDERENBugReporting));
        }

        /// <summary>The SDK example (host/SdkExample.cs): the SDK's login button, and the example's keys.</summary>
        private static void SdkExampleScene()
        {
            New("EventSystem", null, typeof(EventSystem));
            SdkButtons(New("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform);
            New("SdkExample", null, typeof(SdkExample));
        }

        /// <summary>
        /// The reference objects, properties and review steps: the object selectors and their templates, the tag groups,
        /// and the prefabs of the property cards, tags and review cards (a card's title labels its control).
        /// </summary>
        private static void ObjectsPointsReview(GarageManager garage)
        {
            var objects = (NftObjectsView)garage.nftCreationSteps[7];
            var selectors = New("selectorController", objects.transform, typeof(RectTransform)).AddComponent<ObjectSelectotController>();
            objects.selectorController = selectors;
            Set(selectors, "ContentParent", New("ContentParent", selectors.transform, typeof(RectTransform)));
            var dropdown = Selector<SelectorDropdown>("selectorDropdown_Sample", selectors.transform);
            dropdown.DropdownIcon = New("DropdownIcon", dropdown.transform, typeof(RectTransform));
            dropdown.refImage = New("refImage", dropdown.transform, typeof(RectTransform)).AddComponent<Image>();
            dropdown.refImage.gameObject.SetActive(false);
            var list = New("DropdownContent", dropdown.transform, typeof(RectTransform)).AddComponent<SelectorDropdownContent>();
            list.contentParent = New("contentParent", list.transform, typeof(RectTransform));
            Set(list, "controller", selectors);
            var option = New("ModelOption", list.transform, typeof(RectTransform), typeof(SelectorHoverInfo)).AddComponent<SelectorDropdowOption>();
            var optionButton = NewButton("button", option.transform);
            Set(option, "selectorField", dropdown);
            Set(option, "button", optionButton);
            Set(option, "modelNameTxt", New("modelName", optionButton.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            Set(option, "hoverInfo", option.GetComponent<SelectorHoverInfo>());
            option.gameObject.SetActive(false);
            Set(list, "ModelOptionLable", option.gameObject);
            dropdown.DropdownContent = list.gameObject;
            list.gameObject.SetActive(false);
            Set(selectors, "selectorDropdown_Sample", dropdown);
            var picker = Selector<SelectorFilePicker>("selectorFilePicker_Sample", selectors.transform);
            picker.otherFunction = NewButton("playButton", picker.transform);
            Set(picker, "ButtonApperance", picker.otherFunction.GetComponent<Image>());
            Set(selectors, "selectorFilePicker_Sample", picker);

            objects.PickerComponent = New("PickerComponent", objects.transform, typeof(RectTransform)).AddComponent<ObjectPickerComponent>();
            objects.PickerComponent.fieldTemplate = New("fieldTemplate", objects.PickerComponent.transform, typeof(RectTransform)).AddComponent<ObjectPickerField>();
            objects.PickerComponent.fieldTemplate.gameObject.SetActive(false);

            var points = (PropertyPointsView)garage.nftCreationSteps[8];
            points.totalPointsSlider = New("totalPointsSlider", points.transform, typeof(RectTransform), typeof(Image)).AddComponent<Slider>();
            points.totalPointsSlider.maxValue = 100;
            points.detailedPointsCard = New("detailedPointsCard", points.transform, typeof(RectTransform)).AddComponent<DetailedPointsCard>();
            points.detailedPointsCard.gameObject.SetActive(false);
            var tags = New("tagsManager", points.transform, typeof(RectTransform)).AddComponent<TagsManager>();
            points.tagsManager = tags;
            tags.TagPrefab = Prefab("FenveNix/Tag", () =>
            {
                var tag = New("Tag", null, typeof(RectTransform)).AddComponent<Tag>();
                tag.tagToogle = New("tagToggle", tag.transform, typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
                tag.text = New("text", tag.tagToogle.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                return tag.gameObject;
            }).GetComponent<Tag>();
            Set(tags, "tagsContent", new[] { TagType.Style, TagType.Theme }.Select(type =>
            {
                var content = New(type + "Tags", tags.transform, typeof(RectTransform)).AddComponent<TagContent>();
                content.tagContentType = type;
                Set(content, "tagManager", tags);
                Set(content, "ContentContainer", content.gameObject);
                return content;
            }).ToList());
            var properties = New("proprietiesManager", points.transform, typeof(RectTransform)).AddComponent<ProprietiesManager>();
            points.proprietiesManager = properties;
            Set(properties, "bigCard", Prefab("FenveNix/BigPropertyCard", () =>
            {
                var big = New("BigPropertyCard", null, typeof(RectTransform)).AddComponent<BigPropertyCard>();
                Set(big, "sliderCardPrefab", Prefab("FenveNix/SliderCard", () => Card<SliderCard>(typeof(Slider), (c, control) => c.PointsSlider = (Slider)control)).GetComponent<SliderCard>());
                Set(big, "toggleCardPrefab", Prefab("FenveNix/ToggleCard", () => Card<ToggleCard>(typeof(Toggle), (c, control) => c.Toggle = (Toggle)control)).GetComponent<ToggleCard>());
                Set(big, "dropdownCardPrefab", Prefab("FenveNix/DropdownCard", () => Card<DropdownCard>(typeof(TMP_Dropdown), (c, control) =>
                {
                    c.dropdown = (TMP_Dropdown)control;
                    c.dropdown.template = New("Template", control.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
                    c.dropdown.template.gameObject.SetActive(false);
                })).GetComponent<DropdownCard>());
                Set(big, "increaseCardPrefab", Prefab("FenveNix/IncreaseCard", () => Card<IncreaseCard>(typeof(TMP_InputField), (c, control) => c.PointsInputField = (TMP_InputField)control)).GetComponent<IncreaseCard>());
                return big.gameObject;
            }).GetComponent<BigPropertyCard>());

            var review = (ReviewView)garage.nftCreationSteps[9];
            var handler = New("propertiesHandler", review.transform, typeof(RectTransform)).AddComponent<ReviewPropertiesHandler>();
            review.propertiesHandler = handler;
            handler.BigCardReviewPrefab = Prefab("FenveNix/BigCardReview", () =>
            {
                var big = New("BigCardReview", null, typeof(RectTransform)).AddComponent<BigCarReview>();
                big.wordCardPrefab = Prefab("FenveNix/WordCard", () => New("WordCard", null, typeof(RectTransform)).AddComponent<WordCard>().gameObject).GetComponent<WordCard>();
                big.numberCardPrefab = Prefab("FenveNix/NumberCard", () => New("NumberCard", null, typeof(RectTransform)).AddComponent<NumberCard>().gameObject).GetComponent<NumberCard>();
                return big.gameObject;
            }).GetComponent<BigCarReview>();
            var tagsReview = New("tagsReview", review.transform, typeof(RectTransform)).AddComponent<TagsReview>();
            review.tagsReview = tagsReview;
            Set(tagsReview, "ReviewTagPrefab", Prefab("FenveNix/ReviewTag", () => New("ReviewTag", null, typeof(RectTransform)).AddComponent<ReviewTags>().gameObject).GetComponent<ReviewTags>());
            var sensitive = New("sensitiveContent", review.transform, typeof(RectTransform)).AddComponent<ReviewSensitiveContentHandler>();
            sensitive.sensitiveContentLabel = Prefab("FenveNix/SensitiveContentTag", SensitiveTagPrefab);
            var payment = New("paymentController", review.transform, typeof(RectTransform)).AddComponent<Payment_Review>();
            var residual = New("ResidualValueInputField", payment.transform, typeof(RectTransform), typeof(Image)).AddComponent<TMP_InputField>();
            residual.text = "1";
            Set(payment, "ResidualValueInputField", residual);
            Set(review, "paymentController", payment);
        }

        /// <summary>A selector template (inactive): its button, labelled by the title, and the name of what was chosen.</summary>
        private static T Selector<T>(string name, Transform parent) where T : ObjectSelectorBase
        {
            var selector = New(name, parent, typeof(RectTransform)).AddComponent<T>();
            Button button = NewButton("SelectorButton", selector.transform);
            Set(selector, "SelectorButton", button);
            selector.Title = New("Title", button.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            selector.selectedNameTXT = New("selectedName", selector.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            selector.gameObject.SetActive(false);
            return selector;
        }

        /// <summary>A property card: its control, labelled by the card's title.</summary>
        private static GameObject Card<T>(Type control, Action<T, Component> link) where T : PropritieCard
        {
            var card = New(typeof(T).Name, null, typeof(RectTransform)).AddComponent<T>();
            var controlObject = New("control", card.transform, typeof(RectTransform), typeof(Image), control);
            link(card, controlObject.GetComponent(control));
            card.CardTitle = New("CardTitle", controlObject.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            return card.gameObject;
        }

        /// <summary>
        /// A coach mark screen, hidden until the controller opens it: two marks, each with its name as its text and a close
        /// button that closes it (showing the next) and tells, the first time, where coach marks are switched off.
        /// </summary>
        private static CoachMarkScreen CoachMarks(int index, CoachMarkController controller)
        {
            var screen = New("CoachMarkScreen" + index, controller.transform, typeof(RectTransform)).AddComponent<CoachMarkScreen>();
            screen.CoachMarkList = new List<GameObject>();
            for (int i = 1; i <= 2; i++)
            {
                var mark = New($"CoachMark{index}.{i}", screen.transform, typeof(RectTransform)).AddComponent<ChoachMark>();
                mark.gameObject.AddComponent<TextMeshProUGUI>().text = mark.name;
                Button close = NewButton("closeCoachMarkButton", mark.transform);
                close.onClick.AddListener(mark.CloseCoach);
                close.onClick.AddListener(controller.CheckIfIsFristTime);
                screen.CoachMarkList.Add(mark.gameObject);
            }
            screen.gameObject.SetActive(false);
            return screen;
        }

        /// <summary>
        /// The menu's scene wires: the hamburger button opens and closes it; the preference screen's OK and Cancel, and the
        /// resolution enforcer (the preference controller applies the saved resolution when it wakes); the tutorial card of the main view (the video, "don't show again", close) and the
        /// menu's show/hide tutorial button, kept in the menu's save file; the TALDEREN and support links of the main view and
        /// of the garage view. The tutorial card comes after the menu, so the menu has loaded its flag when the card starts.
        /// </summary>
        private static void MenuWires(MenuController menu, MainView main, GarageManager garage, GameObject preferences)
        {
            menu.HamburguerMenuButton = NewButton("HamburguerMenuButton", menu.transform);
            menu.HamburguerMenuButton.onClick.AddListener(menu.canShowHideMenu);
            var controller = preferences.GetComponentInChildren<PreferenceController>(true);
            NewButton("acceptPreferencesButton", preferences.transform).onClick.AddListener(() => controller.ExitPreferenceMenu(false));
            NewButton("cancelPreferencesButton", preferences.transform).onClick.AddListener(() => controller.ExitPreferenceMenu(true));
            menu.gameObject.AddComponent<ResolutionEnforcer>().preferenceController = controller;

            var tutorial = New("Tutorial", main.transform, typeof(RectTransform)).AddComponent<TutorialController>();
            tutorial.TutorialRoot = New("TutorialRoot", tutorial.transform, typeof(RectTransform));
            menu.tutorialUI = tutorial.gameObject.AddComponent<Tutorial_UI>();
            Set(menu.tutorialUI, "OnMainMenuTutorialButton", NewButton("OnMainMenuTutorialButton", tutorial.TutorialRoot.transform));
            tutorial.Toggles = new List<Toggle> { New("dontShowTutorialToggle", tutorial.TutorialRoot.transform, typeof(RectTransform), typeof(Image)).AddComponent<Toggle>() };
            NewButton("closeTutorialButton", tutorial.TutorialRoot.transform).onClick.AddListener(tutorial.ConfirmHideTutorial);
            Button showTutorial = NewButton("showTutorialButton", menu.MenuRoot.transform);
            showTutorial.onClick.AddListener(tutorial.ChangeTutorialStatusUI);
            tutorial.showUITxt = New("label", showTutorial.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            var menuSave = menu.GetComponent<MenuSaveController>();
            menuSave.useFiles = true;
            menuSave.ListOfMenuContent = new List<MenuBase> { tutorial };

            var links = New("TalderenLinks", main.transform, typeof(RectTransform)).AddComponent<TalderenLinks>();
            Set(links, "TALDEREN_Button", NewButton("TALDEREN_Button", links.transform));
            Set(links, "SUPPORT_Button", NewButton("SUPPORT_Button", links.transform));
            var garageView = garage.gameObject.AddComponent<MainGarageView>();
            Set(garageView, "talderenButton", NewButton("talderenButton", garage.transform));
            Set(garageView, "supportButton", NewButton("supportButton", garage.transform));
        }

        /// <summary>The wizard's Next and Back buttons, and the choices of the type steps (toggles in a group a person can click).</summary>
        private static void CreationWizard(GarageManager garage, NftTypeToggle typeToggle)
        {
            var primary = (ChoosePrimaryTypeView)garage.nftCreationSteps[0];
            primary.nftTypeToggleBase = typeToggle;
            primary.primaryNftTypeSelector = Choices("primaryNftTypeSelector", primary.transform);
            var secondary = (ChooseSecondaryTypeView)garage.nftCreationSteps[1];
            secondary.secondaryNftTypeSelector = Choices("secondaryNftTypeSelector", secondary.transform);
            secondary.thirdTypeView.thirdNftTypeSelector = Choices("thirdNftTypeSelector", secondary.thirdTypeView.transform);

            // A puppet and a library model are tiles: a button labelled with the name, over the picture.
            var puppet = (ChoosePuppetView)garage.nftCreationSteps[3];
            var puppets = New("PuppetLibrary", puppet.transform, typeof(RectTransform)).AddComponent<PuppetLibraryElement>();
            puppets.baseElement = Prefab("FenveNix/PuppetDisplayElement", PuppetTilePrefab).GetComponent<PuppetDispalElement>();
            Set(puppet, "PuppetLibrary", puppets);

            // The mesh step's library opens from its upload screen; the editor has a library of its own.
            var import = (MeshImportView)garage.nftCreationSteps[4];
            import.uploadManager = New("uploadManager", import.transform, typeof(RectTransform)).AddComponent<UploadScreenManager>();
            import.uploadManager.OurLibraryContentRoot = New("OurLibraryContentRoot", import.uploadManager.transform, typeof(RectTransform));
            import.uploadManager.OurLibraryContentRoot.SetActive(false);
            import.modelLibrary = NewModelLibrary(import.uploadManager.OurLibraryContentRoot.transform);
            import.modelLibrary.SearchAll = true;
            ((EditorView)garage.nftCreationSteps[5]).modelLibrary = NewModelLibrary(garage.nftCreationSteps[5].transform);

            Labelled(NewButton("nextButton", garage.transform), "Next").onClick.AddListener(garage.NextStep);
            Labelled(NewButton("backButton", garage.transform), "Back").onClick.AddListener(garage.PreviousStep);
        }

        private static ModelLibraryElement NewModelLibrary(Transform parent)
        {
            var library = New("modelLibrary", parent, typeof(RectTransform)).AddComponent<ModelLibraryElement>();
            library.baseElement = Prefab("FenveNix/ModelDisplayElement", ModelTilePrefab).GetComponent<ModelDisplayElement>();
            return library;
        }

        private static GameObject PuppetTilePrefab()
        {
            var tile = New("PuppetTile", null, typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<PuppetDispalElement>();
            tile.button = tile.GetComponent<Button>();
            tile.puppetName = New("puppetName", tile.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            return tile.gameObject;
        }

        private static GameObject ModelTilePrefab()
        {
            var tile = New("ModelTile", null, typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<ModelDisplayElement>();
            tile.button = tile.GetComponent<Button>();
            tile.nameLabel = New("nameLabel", tile.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            tile.BorderRef = New("BorderRef", tile.transform, typeof(RectTransform));
            tile.BorderRef.SetActive(false);
            return tile.gameObject;
        }

        private static MultiToggleElement Choices(string name, Transform parent)
        {
            var choices = New(name, parent, typeof(RectTransform), typeof(ToggleGroup)).AddComponent<MultiToggleElement>();
            Set(choices, "interactable", true);
            return choices;
        }

        private static Button Labelled(Button button, string label)
        {
            New("label", button.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>().text = label;
            return button;
        }

        /// <summary>The puppets the garage offers, each with the blank puppet as its prefab.</summary>
        private static PuppetDataInformation Puppets()
        {
            var puppets = Resources.Load<PuppetDataInformation>("FenveNix/IGA Puppets");
            foreach (PuppetType puppet in puppets.PuppetsData.SelectMany(category => category.puppets)) puppet.puppetPrefab = PuppetPrefab();
            return puppets;
        }

        /// <summary>The puppet the garage shows and the preview places: a blank character (art is not in the repo).</summary>
        private static GameObject PuppetPrefab() => Prefab("FenveNix/Puppet", () => New("Shooter", null, typeof(Animator), typeof(WeaponPuppetParts)));

        /// <summary>
        /// The editor: NftEditor on a root (EditorSceneController looks for it there) named EditorContent (the preview from the
        /// review step finds it by that name and hides it), its camera (the main camera, looking at the origin), its managers, the root the models are loaded under, the gizmo with its handles, the grid. The pointer
        /// finds the models' linked copies on their layer (LinkedGameObject: 6) and the handles on the gizmos' layer.
        /// </summary>
        private static void Editor()
        {
            var editor = New("EditorContent", null).AddComponent<NftEditor>();
            editor.modelViewer = New("modelViewer", editor.transform, typeof(Camera)).AddComponent<ModelViewerCameraController>();
            editor.modelViewer.tag = "MainCamera";
            editor.modelViewer.transform.position = new Vector3(0f, 1.5f, -6f);
            editor.modelViewer.transform.LookAt(Vector3.zero);
            editor.cameraManager = New("cameraManager", editor.transform).AddComponent<CameraManager>();
            editor.cameraManager.UsedCamera = editor.modelViewer.GetComponent<Camera>();
            editor.editorRoot = New("editorRoot", editor.transform).transform;
            editor.modelLoader = New("modelLoader", editor.transform).AddComponent<ModelLoader>();
            editor.modelLoader.parentObject = editor.editorRoot.gameObject;
            editor.editorLayerMask = 1 << 6;
            editor.editorGyzmo = Gizmo(editor.transform);
            editor.HandleSelectionManager = New("HandleSelectionManager", editor.transform).AddComponent<HandleEditorSelection>();
            Set(editor.HandleSelectionManager, "MiddlePointPrefab", Prefab("FenveNix/MiddlePoint", () => New("MiddlePoint", null)));
            New("Grid", null, typeof(GridController));
            LinkAssets(Puppets());
        }

        private const int GizmoLayer = 7;

        /// <summary>The gizmo: a handle per axis (a small box) for moving, rotating (on its ring) and scaling (and the centre).</summary>
        private static EditorGyzmoController Gizmo(Transform parent)
        {
            var gizmo = New("editorGyzmo", parent).AddComponent<EditorGyzmoController>();
            gizmo.gizmosLayer = 1 << GizmoLayer;
            var (x, y, z, centre) = (EditorGyzmoController.EGyzmoAxis.X, EditorGyzmoController.EGyzmoAxis.Y, EditorGyzmoController.EGyzmoAxis.Z, EditorGyzmoController.EGyzmoAxis.Center);
            Vector3 rod = new Vector3(0.12f, 0.02f, 0.02f), knob = Vector3.one * 0.03f;
            gizmo.translateGizmo = Handles(gizmo.transform, "translateGizmo", ("MoveX", x, new Vector3(0.09f, 0f, 0f), rod),
                ("MoveY", y, new Vector3(0f, 0.09f, 0f), new Vector3(rod.y, rod.x, rod.z)), ("MoveZ", z, new Vector3(0f, 0f, 0.09f), new Vector3(rod.y, rod.z, rod.x)));
            gizmo.rotationGizmo = Handles(gizmo.transform, "rotationGizmo", ("RotateX", x, new Vector3(0f, 0.085f, 0.085f), knob),
                ("RotateY", y, new Vector3(0.085f, 0f, 0.085f), knob), ("RotateZ", z, new Vector3(0.085f, 0.085f, 0f), knob));
            gizmo.scaleGizmo = Handles(gizmo.transform, "scaleGizmo", ("ScaleX", x, new Vector3(0.15f, 0f, 0f), knob),
                ("ScaleY", y, new Vector3(0f, 0.15f, 0f), knob), ("ScaleZ", z, new Vector3(0f, 0f, 0.15f), knob), ("ScaleCenter", centre, Vector3.zero, knob));
            return gizmo;
        }

        private static GameObject Handles(Transform gizmo, string name, params (string name, EditorGyzmoController.EGyzmoAxis axis, Vector3 at, Vector3 size)[] handles)
        {
            GameObject root = New(name, gizmo);
            foreach (var h in handles)
            {
                GameObject handle = GameObject.CreatePrimitive(PrimitiveType.Cube);
                handle.name = h.name;
                handle.layer = GizmoLayer;
                handle.transform.SetParent(root.transform, false);
                handle.transform.localPosition = h.at;
                handle.transform.localScale = h.size;
                handle.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                handle.AddComponent<GyzmoAxis>().axis = h.axis;
            }
            return root;
        }

        /// <summary>
        /// The preview game: its manager (an IGAPreviewManager, with the weapon manager as its manager), the player with its
        /// character controller and cameras, the menus, the puppet manager, and the blank puppet they place.
        /// </summary>
        private static void Preview()
        {
            var game = New("IGAPreviewManager", null).AddComponent<IGAPreviewManager>();
            game.manager = New("WeaponManager", null).AddComponent<IGAWeaponManager>();
            var player = New("Player", null, typeof(Rigidbody), typeof(Animator));
            game.characterController = player.AddComponent<CharacterController>();
            var camera = New("Camera", player.transform, typeof(Camera));
            Set(game.characterController, "Camera", camera.transform);
            ((WeaponManager)game.manager).MainCamera = camera.GetComponent<Camera>();
            PreviewPrefabs((WeaponManager)game.manager);
            New("UI", null, typeof(RectTransform), typeof(Canvas), typeof(UIManager));
            game.puppetManager = New("PuppetManager", null).AddComponent<PuppetManager>();
            New("NFTPreviewManager", null, typeof(NFTPreviewManager));
            Set(New("CamerasController", null).AddComponent<CamerasController>(), "FpsCharacter", player);
            New("FadeInOutCam", null, typeof(FadeInOutCam));

            var puppets = ScriptableObject.CreateInstance<PuppetInformation>();
            puppets.PuppetList = new List<PuppetInformation.PuppetCategory>
            {
                new PuppetInformation.PuppetCategory
                {
                    PuppetTypeID = "Puppet.Weapon",
                    ListPuppets = new List<Puppet> { new Puppet { PuppetID = "Puppet.Shooter", PuppetPrefab = PuppetPrefab() } },
                },
            };
            LinkAssets(Resources.Load<IGAInformations>("FenveNix/IGA Informations"), puppets);
        }

        /// <summary>A preview world: the ground under the player, the parent of bullet holes (WeaponController finds it by name) and a target ahead.</summary>
        private static void World(string name)
        {
            GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
            ground.name = name + " Ground";
            ground.transform.position = new Vector3(0f, -1f, 0f);
            New("BulletHole", null);
            GameObject target = GameObject.CreatePrimitive(PrimitiveType.Cube);
            target.name = "Target";
            target.AddComponent<Target>();
            target.transform.position = new Vector3(0f, 0f, 10f);
        }

        /// <summary>What the sample game's weapons instantiate: the damage popup, the explosion, the flame and the launcher's bullet.</summary>
        private static void PreviewPrefabs(WeaponManager weapons)
        {
            weapons.DamagePopupPrefab = Prefab("FenveNix/DamagePopup", () => New("DamagePopup", null, typeof(DamagePopup)));
            weapons.ExplosionPrefab = Prefab("FenveNix/Explosion", () => New("Explosion", null, typeof(ParticleSystem)));
            weapons.FlamePrefab = Prefab("FenveNix/Flame", () => New("Flame", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider), typeof(ParticleSystem), typeof(Flames)));
            weapons.ProjectileLauncherBulletPrefab = Prefab("FenveNix/LauncherBullet", () => New("LauncherBullet", null));
        }

        /// <summary>
        /// The weapon sample game: its GameManager with the weapon manager as its manager, the player with its
        /// character controller and camera (the weapon puppet is placed at the ADS position under it), the Escape menu with
        /// the sensitivity and one subsection per weapon type (a tab button, then its entries), the ammo count, the SDK's login button
        /// (it restores the saved session on start), the puppet manager with the weapon puppet, the ground and a target.
        /// </summary>
        private static void WeaponSampleGame()
        {
            New("EventSystem", null, typeof(EventSystem));
            var game = New("GameManager", null).AddComponent<GameManager>();
            var weapons = New("WeaponManager", null).AddComponent<WeaponManager>();
            game.manager = weapons;
            var player = New("Player", null, typeof(Rigidbody), typeof(Animator));
            player.transform.position = new Vector3(0f, 1f, 0f);
            game.characterController = player.AddComponent<CharacterController>();
            var camera = New("Camera", player.transform, typeof(Camera));
            Set(game.characterController, "Camera", camera.transform);
            weapons.MainCamera = camera.GetComponent<Camera>();
            weapons.ADSPosition = New("ADSPosition", New("WeaponHolder", camera.transform).transform).transform;
            weapons.DamagePopupPrefab = Prefab("FenveNix/DamagePopup", () => New("DamagePopup", null, typeof(DamagePopup)));
            game.puppetManager = New("PuppetManager", null).AddComponent<PuppetManager>();
            Set(New("PuppetPlacer", game.puppetManager.transform).AddComponent<PuppetPlacer>(), "PuppetRoot", weapons.ADSPosition);

            Transform canvas = New("UI", null, typeof(RectTransform), typeof(Canvas), typeof(UIManager)).transform;
            SdkButtons(canvas);
            Set(New("WeaponUI", canvas, typeof(RectTransform)).AddComponent<WeaponUIManager>(), "bulletAmmoCount", New("bulletAmmoCount", canvas, typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            var menu = New("Menu", canvas, typeof(RectTransform)).AddComponent<MenuManager>();
            menu.Root = New("Root", menu.transform, typeof(RectTransform));
            menu.Sensibility = New("Sensibility", menu.Root.transform, typeof(RectTransform), typeof(Image)).AddComponent<Slider>();
            menu.sensibilityValue = New("sensibilityValue", menu.Root.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            Set(menu, "IGAEntryPrefab", Prefab("FenveNix/IGAEntry", EntryPrefab).GetComponent<IGAEntry>());
            foreach (var (field, type) in new[] { ("Riffle", "Rifle"), ("Shotgun", "Shotgun"), ("Sniper", "Sniper"), ("SMG", "SMG"), ("ProjectileLauncher", "Projectile Launcher"),
                         ("Pistol", "Pistol"), ("Melee", "Melee"), ("Grenade", "Throwable"), ("Flamethrower", "Flametrower") })
            {
                var section = New(type + " Section", menu.Root.transform, typeof(RectTransform)).AddComponent<IGASubsection>();
                Button tab = NewButton(type, section.transform);
                New("label", tab.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>().text = type;
                var panel = New("Subsection", section.transform, typeof(RectTransform));
                panel.SetActive(false);
                Set(section, "SwitchButton", tab);
                Set(section, "Subsection", panel);
                Set(section, "Content", New("Content", panel.transform, typeof(RectTransform)).transform);
                Set(menu, "IGAUIRoot_" + field, section);
            }

            GameObject.CreatePrimitive(PrimitiveType.Plane).name = "Ground";
            GameObject target = GameObject.CreatePrimitive(PrimitiveType.Cube);
            target.name = "Target";
            target.transform.position = new Vector3(0f, 1f, 10f);
            target.AddComponent<Target>();

            var puppets = ScriptableObject.CreateInstance<PuppetInformation>();
            var puppet = new Puppet { PuppetID = "Puppet.Shooter", PuppetPrefab = Prefab("FenveNix/WeaponPuppet", () => New("Shooter", null, typeof(Animator), typeof(WeaponPuppetParts))) };
            puppets.PuppetList = new List<PuppetInformation.PuppetCategory> { new PuppetInformation.PuppetCategory { PuppetTypeID = "Puppet.Weapon", ListPuppets = new List<Puppet> { puppet } } };
            LinkAssets(Resources.Load<IGAInformations>("FenveNix/IGA Informations"), puppets);
        }

        /// <summary>An IGA of the sample game's menu: a button with the IGA's image and name.</summary>
        private static GameObject EntryPrefab()
        {
            var entry = New("IGAEntry", null, typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<IGAEntry>();
            entry.IGAButton = entry.GetComponent<Button>();
            entry.IGAButton.targetGraphic = entry.GetComponent<Image>();
            Set(entry, "IGAIcon", New("IGAIcon", entry.transform, typeof(RectTransform)).AddComponent<Image>());
            Set(entry, "IGAName", New("IGAName", entry.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            return entry.gameObject;
        }

        /// <summary>A type choice: a toggle with its tooltip, label and "coming soon" label.</summary>
        private static GameObject TypeTogglePrefab()
        {
            var toggle = New("NftTypeToggle", null, typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(TooltipElement)).AddComponent<NftTypeToggle>();
            toggle.comingSoonLabel = New("comingSoonLabel", toggle.transform, typeof(RectTransform), typeof(TextMeshProUGUI));
            return toggle.gameObject;
        }

        /// <summary>A step of the breadcrumb: a toggle that is also the button jumping to its step, its background and mark.</summary>
        private static GameObject BreadcrumbTogglePrefab()
        {
            var step = New("BreadcrumbToggle", null, typeof(RectTransform), typeof(Toggle), typeof(Button)).AddComponent<RoudToggleInfo>();
            step.background = New("background", step.transform, typeof(RectTransform)).AddComponent<Image>();
            step.toggle = New("toggle", step.transform, typeof(RectTransform)).AddComponent<Image>();
            step.GetComponent<Toggle>().targetGraphic = step.GetComponent<Button>().targetGraphic = step.background;
            step._button = step.GetComponent<Button>();
            return step.gameObject;
        }

        /// <summary>A sensitive content choice: a toggle and its label beside it (the review hides the toggle).</summary>
        private static GameObject SensitiveTagPrefab()
        {
            var tag = New("SensitiveContentTag", null, typeof(RectTransform)).AddComponent<SensitiveContentInfo>();
            tag.sensitiveToggle = New("toggle", tag.transform, typeof(RectTransform), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            tag.text = New("text", tag.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            return tag.gameObject;
        }

        private static T Step<T>(string name, Transform parent) where T : ValidatableView => New(name, parent, typeof(RectTransform)).AddComponent<T>();

        /// <summary>The alert: title, subtitle, and its two buttons with their labels under them.</summary>
        private static GameObject AlertPrefab()
        {
            var alert = New("AlertWindow", null, typeof(RectTransform)).AddComponent<AlertWindow>();
            alert.title = New("title", alert.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            alert.subtitle = New("subtitle", alert.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            alert.positiveButton = New("positiveButton", alert.transform, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
            alert.positiveMessage = New("label", alert.positiveButton.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            alert.negativeButton = New("negativeButton", alert.transform, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
            alert.negativeMessage = New("label", alert.negativeButton.transform, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            alert.positiveButton.targetGraphic = alert.positiveButton.GetComponent<Image>();
            alert.negativeButton.targetGraphic = alert.negativeButton.GetComponent<Image>();
            alert.alertColors = Enum.GetValues(typeof(GarageWindow.DisplayMessageType)).Cast<GarageWindow.DisplayMessageType>()
                .Select(type => new AlertWindow.AlertWindowColors { MessageType = type, acceptButtonColor = Color.white, declineButtonColor = Color.white, outlineColor = Color.white, titleColor = Color.white })
                .ToList();
            return alert.gameObject;
        }

        /// <summary>
        /// The scene's links to the project's data assets: every serialized field typed with one of them gets it. The
        /// stand-in's fill runs first here, so the fields of the objects it makes are linked too; the scene's own fill
        /// then finds nothing left to fill.
        /// </summary>
        private static void LinkAssets(params ScriptableObject[] assets)
        {
            GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
            SerializedFill.Fill(roots);
            foreach (MonoBehaviour component in roots.SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true)))
                for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(Fields))
                        if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType) && assets.FirstOrDefault(field.FieldType.IsInstanceOfType) is ScriptableObject asset)
                            field.SetValue(component, asset);
        }

        /// <summary>A prefab: built once, as an asset, by its registered builder.</summary>
        private static GameObject Prefab(string path, Func<GameObject> build)
        {
            Resources.Register(path, () => { GameObject prefab = build(); SerializedFill.Fill(prefab); return prefab; });
            return Resources.Load<GameObject>(path);
        }

        private static Button NewButton(string name, Transform parent, bool active = true)
        {
            var button = New(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
            button.SetActive(active);
            return button.GetComponent<Button>();
        }

        private static GameObject New(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Sets a private serialized field, as the scene file would.</summary>
        private static void Set(object target, string field, object value)
        {
            Type type = target.GetType();
            while (type.GetField(field, Fields) == null) type = type.BaseType;
            type.GetField(field, Fields).SetValue(target, value);
        }

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    }
}
