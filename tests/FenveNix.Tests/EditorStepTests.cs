using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenveNix.Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>
    /// The wizard's editor and guide steps (5 and 6) on a model of three parts, through the garage's own views: what a
    /// person clicks and types, and the pointer over the 3D view. The steps before keep what these tests set.
    /// </summary>
    public class EditorStepTests : IDisposable, IClassFixture<EditorStepTests.EditorUnloaded>
    {
        /// <summary>After the class, the editor scene is unloaded through the app's own call, so later tests load it anew.</summary>
        public sealed class EditorUnloaded : IDisposable
        {
            public void Dispose()
            {
                Engine.InstallMainThread();
                UnloadEditor();
                Engine.UninstallMainThread();
            }
        }

        // A unit cube (8 corners, 12 triangles), placed three times: Body, Barrel (x 1.6) and Grip (x -0.6, y -0.7).
        private const string Cube = "AAAAvwAAAL8AAAC/AAAAvwAAAL8AAAA/AAAAvwAAAD8AAAC/AAAAvwAAAD8AAAA/AAAAPwAAAL8AAAC/AAAAPwAAAL8AAAA/AAAAPwAAAD8AAAC/AAAAPwAAAD8AAAA/AAABAAMAAAADAAIABAAGAAcABAAHAAUAAAAEAAUAAAAFAAEAAgADAAcAAgAHAAYAAAACAAYAAAAGAAQAAQAFAAcAAQAHAAMA";
        private const string Gltf = "{\"asset\":{\"version\":\"2.0\"},\"scene\":0,\"scenes\":[{\"nodes\":[0]}],\"nodes\":[{\"name\":\"Gun\",\"children\":[1,2,3]}," +
            "{\"name\":\"Body\",\"mesh\":0,\"scale\":[2,0.6,0.4]},{\"name\":\"Barrel\",\"mesh\":0,\"translation\":[1.6,0.15,0],\"scale\":[1.2,0.2,0.2]}," +
            "{\"name\":\"Grip\",\"mesh\":0,\"translation\":[-0.6,-0.7,0],\"scale\":[0.4,0.9,0.35]}],\"meshes\":[{\"primitives\":[{\"attributes\":{\"POSITION\":0},\"indices\":1}]}]," +
            "\"buffers\":[{\"byteLength\":168,\"uri\":\"data:application/octet-stream;base64," + Cube + "\"}],\"bufferViews\":[{\"buffer\":0,\"byteLength\":96},{\"buffer\":0,\"byteOffset\":96,\"byteLength\":72}]," +
            "\"accessors\":[{\"bufferView\":0,\"componentType\":5126,\"count\":8,\"type\":\"VEC3\",\"min\":[-0.5,-0.5,-0.5],\"max\":[0.5,0.5,0.5]},{\"bufferView\":1,\"componentType\":5123,\"count\":36,\"type\":\"SCALAR\"}]}";

        public void Dispose() => Engine.UninstallMainThread();

        [Fact]
        public void SelectedRowMovesByTheInspectorAndUndoRedoReplayItAndAColourIsUndoneOnItsOwnPart()
        {
            AtStep(5);
            GameObject barrel = Row("Barrel").Model;
            float start = barrel.transform.localPosition.x;

            Click(Row("Barrel").transform.Find("GeneralButton").gameObject);
            Assert.Same(barrel, NftEditor.instance.Inspector.currentSelectedModel);
            Assert.True(Named("GizmosTip").activeInHierarchy);
            Type("x_Position", "-1");
            Assert.Equal(-1f, barrel.transform.localPosition.x, 3);

            MenuTool<UndoTool>();
            Assert.Equal(start, barrel.transform.localPosition.x, 3);
            MenuTool<RedoTool>();
            Assert.Equal(-1f, barrel.transform.localPosition.x, 3);

            // A colour picked for the barrel is undone on the barrel after the grip is selected.
            Material barrelMaterial = barrel.GetComponent<MeshRenderer>().material, gripMaterial = Row("Grip").Model.GetComponent<MeshRenderer>().material;
            Color before = barrelMaterial.color, grip = gripMaterial.color;
            Click(Named("pickButton"));
            Type("greenInput", "0");
            Click(Named("submitColorButton"));
            Assert.NotEqual(before, barrelMaterial.color);
            Click(Row("Grip").transform.Find("GeneralButton").gameObject);
            // The grip's selection is recorded too: the second undo takes back the colour.
            MenuTool<UndoTool>();
            MenuTool<UndoTool>();
            Assert.Equal((before, grip), (barrelMaterial.color, gripMaterial.color));
        }

        [Fact]
        public void ARowDroppedOnNoRowStaysUnderItsParent()
        {
            AtStep(5);
            HierarchyEntry grip = Row("Grip");
            Transform parent = grip.Model.transform.parent;
            Click(grip.transform.Find("GeneralButton").gameObject);
            grip.OnBeginDrag(new PointerEventData(EventSystem.current));
            grip.OnEndDrag(new PointerEventData(EventSystem.current));
            Assert.Same(parent, grip.Model.transform.parent);
        }

        [Fact]
        public void AfterACancelledTexturePickTheDeleteKeyStillDeletesAndUndoPutsThePartBackUnderItsParent()
        {
            AtStep(5);
            Transform gun = Row("Body").Model.transform.parent;
            Click(Row("Body").transform.Find("GeneralButton").gameObject);
            Click(Named("searchButton"));
            SimpleFileBrowser.FileBrowser.Cancel();
            Frames(2);
            Key(KeyCode.Delete);
            Assert.Null(Row("Body"));
            MenuTool<UndoTool>();
            Assert.Same(gun, Row("Body").Model.transform.parent);
        }

        [Fact]
        public void ADeletedPartLeavesItsNameToTheNextOne()
        {
            // As a load does: the saved guide parts are deleted, and the guide step's new ones must keep their names.
            AtStep(5);
            AssetObjectManager assets = NftEditor.instance.assetManager;
            GameObject first = Part("Stock");
            assets.DeleteModel(new List<LinkedGameObject> { NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(first) });
            GameObject second = Part("Stock");
            Assert.Equal("Stock", second.name);
            assets.DeleteModel(new List<LinkedGameObject> { NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(second) });

            static GameObject Part(string name)
            {
                GameObject part = GameObject.CreatePrimitive(PrimitiveType.Cube);
                part.name = name;
                part.transform.SetParent(NftEditor.instance.editorRoot, false);
                NftEditor.instance.assetManager.OnNewModelLoadedToEditor(part);
                return part;
            }
        }

        [Fact]
        public void AShiftClickSelectsTheRowsBetweenInTheWalkAndCtrlClicksSetTheRange()
        {
            // A part after the gun: a row nested under the gun keeps its own place in the walk (Gun 1, Body 2, Barrel 3,
            // Grip 4, Stock 5).
            AtStep(5);
            GameObject stock = GameObject.CreatePrimitive(PrimitiveType.Cube);
            stock.name = "Stock";
            stock.transform.SetParent(NftEditor.instance.editorRoot, false);
            NftEditor.instance.assetManager.OnNewModelLoadedToEditor(stock);
            Frames(2);
            Click(Row("Body").transform.Find("GeneralButton").gameObject);
            ModifiedClick("Stock", KeyCode.LeftShift);
            HandleEditorSelection selection = NftEditor.instance.HandleSelectionManager;
            Assert.Equal(new[] { "Barrel", "Body", "Grip", "Stock" }, selection.LockedObjectList.Select(l => l.LinkedObject.name).OrderBy(n => n));

            // From the gun to its second part: the rows between in the walk, not by the place among siblings.
            HierarchyController hierarchy = NftEditor.instance.hierarchyManager.GetCurrentHierarchyEditor();
            hierarchy.HandleDeSelectAll();
            selection.HandleAllModelDeSelection();
            Click(Row("Gun").transform.Find("GeneralButton").gameObject);
            ModifiedClick("Barrel", KeyCode.LeftShift);
            Assert.Equal(new[] { "Barrel", "Body", "Gun" }, selection.LockedObjectList.Select(l => l.LinkedObject.name).OrderBy(n => n));

            // With nothing selected (a click beside the rows), Ctrl-clicks on Body and Stock; a Shift-click on Barrel, nearer
            // Body, fills from Body.
            hierarchy.HandleSingleSelection(null);
            selection.HandleAllModelDeSelection();
            ModifiedClick("Body", KeyCode.LeftControl);
            ModifiedClick("Stock", KeyCode.LeftControl);
            ModifiedClick("Barrel", KeyCode.LeftShift);
            Assert.Equal(new[] { "Barrel", "Body", "Stock" }, selection.LockedObjectList.Select(l => l.LinkedObject.name).OrderBy(n => n));

            hierarchy.HandleDeSelectAll();
            selection.HandleAllModelDeSelection();
            NftEditor.instance.assetManager.DeleteModel(new List<LinkedGameObject> { NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(stock) });
        }

        [Fact]
        public void AGuidePartSelectedInTheEditorIsRefusedDeletion()
        {
            AtStep(6);
            GameObject aim = NftEditor.instance.guideModelsHandler.DefaultModels.First(m => m.name == "Aim Point");
            GarageManager.instance.PreviousStep();
            Frames(10);
            PointAt(NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(aim).GetComponent<Collider>().bounds.center);
            for (int i = 0; i < 3 && NftEditor.instance.Inspector.currentSelectedModel != aim; i++) { Press(); Frames(20); }
            Key(KeyCode.Delete);
            Assert.Equal("Model Cant Be Removed", Alert().title.text);
            while (Alert() != null) Click(Alert().positiveButton.gameObject);
            Assert.True(aim != null);
        }

        [Fact]
        public void SelectAllDeletedAndUndoneGivesEachRowBackOnce()
        {
            AtStep(5);
            MenuTool<SelectAllTool>();
            Key(KeyCode.Delete);
            while (Alert() != null) Click(Alert().positiveButton.gameObject);
            Assert.Null(Row("Body"));
            MenuTool<UndoTool>();
            Assert.Equal(new[] { "Barrel", "Body", "Grip", "Gun" },
                UnityEngine.Object.FindObjectsOfType<HierarchyEntry>().Select(e => e.Model.name).OrderBy(n => n));
        }

        [Fact]
        public void DraggingARowThatIsNotSelectedMovesNothing()
        {
            AtStep(5);
            NftEditor.instance.hierarchyManager.HandleHierarchyHoverSelecting(null);
            HierarchyEntry grip = Row("Grip");
            Transform parent = grip.Model.transform.parent;
            grip.OnBeginDrag(new PointerEventData(EventSystem.current));
            grip.OnEndDrag(new PointerEventData(EventSystem.current));
            Assert.Same(parent, grip.Model.transform.parent);
        }

        [Fact]
        public void PointerClickSelectsAPartAndItsScaleHandleStepsItsOwnAxisWithTheDrag()
        {
            AtStep(5);
            GameObject grip = Row("Grip").Model;
            // Clicks apart (no double click) until one selects: one may first close an open tools menu, and one just after a
            // row's selection is taken by the hierarchy.
            PointAt(grip.GetComponent<Renderer>().bounds.center);
            for (int i = 0; i < 3 && NftEditor.instance.Inspector.currentSelectedModel != grip; i++) { Press(); Frames(20); }
            Assert.Same(grip, NftEditor.instance.Inspector.currentSelectedModel);

            EditorGyzmoController gizmo = NftEditor.instance.editorGyzmo;
            Input.SetKey(KeyCode.R, true);
            Frames(1);
            Input.SetKey(KeyCode.R, false);
            Frames(1);
            // Turned a quarter turn, the part still scales along its own X only.
            Type("y_Rotation", "90");
            Vector3 scale = grip.transform.localScale;
            PointAt(gizmo.scaleGizmo.transform.Find("ScaleX").GetComponent<Collider>().bounds.center);
            Input.SetKey(KeyCode.Mouse0, true);
            Engine.RunFrame(0.02f);
            // 12 pixels to the left in frames of 2: a step each time the drag passes another step's worth (5).
            for (int i = 0; i < 6; i++) { Input.MoveMouse(Input.mousePosition - new Vector3(2f, 0f, 0f)); Engine.RunFrame(0.02f); }
            Input.SetKey(KeyCode.Mouse0, false);
            Engine.RunFrame(0.02f);
            Assert.Equal(scale.x + 2 * gizmo.scalingStepSize, grip.transform.localScale.x, 3);
            Assert.Equal(scale.z, grip.transform.localScale.z, 3);
        }

        [Fact]
        public void GuidePartsWalkThroughBeforeContinuingAndAMoveIsUndone()
        {
            AtStep(6);
            var entries = UnityEngine.Object.FindObjectsOfType<GuideEntry>();
            Assert.Equal(new[] { "Aim Point", "Support Grip", "Bullet Exit", "Shell Exit" }, entries.Select(e => e.GuideModel.name));

            Click(Named("continueButton"));
            Assert.Equal("Step by Step Not Finished", Alert().title.text);
            // Then the wizard's own "Validation error" follows; each is closed with its OK.
            while (Alert() != null) Click(Alert().positiveButton.gameObject);
            Assert.Equal(6, GarageManager.instance._currentStep);

            GameObject aim = entries[0].GuideModel;
            Type("Position_X", "0.5");
            Assert.Equal(0.5f, aim.transform.localPosition.x, 3);
            Click(Named("guideUndoButton"));
            Assert.Equal(0f, aim.transform.localPosition.x, 3);

            for (int i = 0; i < entries.Length; i++) Click(Named("NextGuideButton"));
            Assert.Equal("Step by Step Finished", Alert().title.text);
            Click(Alert().positiveButton.gameObject);
            Click(Named("continueButton"));
            Assert.Equal(7, GarageManager.instance._currentStep);
        }

        /// <summary>
        /// The garage at the given step (5 or 6), with the model picked and the pistol chosen as steps 0-4 keep them; the
        /// editor is loaded once for the class, and the guide step is reached from the editor's Next.
        /// </summary>
        private static void AtStep(int step)
        {
            Engine.InstallMainThread();
            if (Row("Grip") == null)
            {
                UnloadEditor();
                Scenes.Register();
                SceneManager.LoadScene(Scenes.First);
                Until(() => ModelLibrary.Models != null);
                string model = Path.Combine(Path.GetTempPath(), "fenvenix-editor-" + Guid.NewGuid().ToString("N") + ".gltf");
                File.WriteAllText(model, Gltf);
                GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Create);
                NftDetails nft = GarageStorageData.Instance.GetCurrentNFT();
                nft.IGASelectedPrimaryType = TypeOf("IGA.Weapons", "Weapons");
                nft.IGASelectedSecondaryType = TypeOf("Weapon.Pistol", "Pistol");
                nft.SelectedMeshPaths.Add(model);
                GarageManager.instance._currentStep = -1;
            }
            if (GarageManager.instance._currentStep > 5 || GarageManager.instance._currentStep < 0) GarageManager.instance.JumpToStep(5);
            Until(() => Row("Grip") != null);
            if (step == 6) GarageManager.instance.NextStep();
            Frames(10);
        }

        private static void UnloadEditor()
        {
            if (!EditorSceneController.IsEditorLoaded) return;
            _ = EditorSceneController.UnloadEditorAsync();
            Until(() => !EditorSceneController.IsEditorLoaded);
        }

        private static NftDetails.IGAType TypeOf(string id, string name)
        {
            var type = new NftDetails.IGAType();
            type.InitializeType(id, name, name);
            return type;
        }

        private static HierarchyEntry Row(string model) =>
            UnityEngine.Object.FindObjectsOfType<HierarchyEntry>().FirstOrDefault(e => e.Model != null && e.Model.name == model);

        private static GameObject Named(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

        private static AlertWindow Alert() => UnityEngine.Object.FindObjectOfType<AlertWindow>();

        private static void Click(GameObject target)
        {
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
            Frames(2);
        }

        // Typing into a field and leaving it, as the host does.
        private static void Type(string field, string text)
        {
            var input = Named(field).GetComponent<TMP_InputField>();
            input.OnSelect(new BaseEventData(EventSystem.current));
            input.text = text;
            input.OnDeselect(new BaseEventData(EventSystem.current));
            Frames(2);
        }

        // A right click opens the tools menu; its tool's button is clicked.
        private static void MenuTool<T>() where T : HierarchyToolBase
        {
            Input.SetKey(KeyCode.Mouse1, true);
            Frames(1);
            Input.SetKey(KeyCode.Mouse1, false);
            Frames(1);
            Click(UnityEngine.Object.FindObjectsOfType<T>().Single(t => t.manager != null && t.transform.IsChildOf(t.manager.ToolsRoot.transform)).ClickButton.gameObject);
        }

        private static void PointAt(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Input.MoveMouse(new Vector3(screen.x, screen.y, 0f));
            Frames(1);
        }

        // The pointer leaves the UI object it was on and comes onto another (null: off the UI), as the host moves it.
        private static void Enter(GameObject ui)
        {
            var pointer = new PointerEventData(EventSystem.current);
            for (Transform t = EventSystem.pointerOverUI?.transform; t != null; t = t.parent)
                foreach (IPointerExitHandler h in t.GetComponents<IPointerExitHandler>()) h.OnPointerExit(pointer);
            for (Transform t = ui?.transform; t != null; t = t.parent)
                foreach (IPointerEnterHandler h in t.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(pointer);
            EventSystem.pointerOverUI = ui;
            Frames(2);
        }

        private static void ModifiedClick(string row, KeyCode modifier)
        {
            Enter(Row(row).hoverElement.gameObject);
            Input.SetKey(modifier, true);
            Press();
            Input.SetKey(modifier, false);
            Enter(null);
        }

        private static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Frames(1);
            Input.SetKey(key, false);
            Frames(1);
        }

        private static void Press()
        {
            Input.SetKey(KeyCode.Mouse0, true);
            Frames(1);
            Input.SetKey(KeyCode.Mouse0, false);
            Frames(1);
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Engine.RunFrame(0.02f);
        }

        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++) Frames(1);
            Assert.True(done());
        }
    }
}
