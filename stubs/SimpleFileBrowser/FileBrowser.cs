// Stand-in for SimpleFileBrowser: the dialogs are not rebuilt. A load dialog stays pending (Pending says what it asks for)
// until the host answers it with the picked paths (Answer) or closes it (Cancel); Success and Result then say what came back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SimpleFileBrowser
{
    public partial class UISkin : ScriptableObject { }

    public static partial class FileBrowser
    {
        public enum PickMode { Files = 0, Folders = 1, FilesAndFolders = 2 }

        /// <summary>What the open dialog asks the host for.</summary>
        public sealed class Dialog
        {
            public PickMode PickMode;
            public bool AllowMultiSelection;
            public string InitialPath, InitialFilename, Title, LoadButtonText, DefaultFilter;
            public bool ShowAllFilesFilter;
            public string[] Filters;
        }

        public struct QuickLink
        {
            public string Name, Path;
            public Sprite Icon;
        }

        private sealed class WaitForDialog : CustomYieldInstruction
        {
            public override bool keepWaiting => IsOpen;
        }

        private static readonly List<string> filters = new List<string>();
        private static bool showAllFilesFilter = true;
        private static string defaultFilter;

        public static UISkin Skin { get; set; }
        public static bool IsOpen => Pending != null;
        public static Dialog Pending { get; private set; }
        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }
        public static readonly List<QuickLink> QuickLinks = new List<QuickLink>();

        public static void SetFilters(bool showAllFilesFilter, IEnumerable<string> filters)
        {
            FileBrowser.showAllFilesFilter = showAllFilesFilter;
            FileBrowser.filters.Clear();
            if (filters != null) FileBrowser.filters.AddRange(filters);
        }

        public static void SetFilters(bool showAllFilesFilter, params string[] filters) => SetFilters(showAllFilesFilter, (IEnumerable<string>)filters);

        public static void SetDefaultFilter(string defaultFilter) => FileBrowser.defaultFilter = defaultFilter;

        public static bool AddQuickLink(string name, string path, Sprite icon = null)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path) || QuickLinks.Any(q => q.Path == path)) return false;
            QuickLinks.Add(new QuickLink { Name = name, Path = path, Icon = icon });
            return true;
        }

        public static CustomYieldInstruction WaitForLoadDialog(PickMode pickMode = PickMode.Files, bool allowMultiSelection = false,
            string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            if (IsOpen) return new WaitForDialog();
            Success = false;
            Result = null;
            Pending = new Dialog
            {
                PickMode = pickMode, AllowMultiSelection = allowMultiSelection, InitialPath = initialPath, InitialFilename = initialFilename,
                Title = title, LoadButtonText = loadButtonText, ShowAllFilesFilter = showAllFilesFilter, Filters = filters.ToArray(), DefaultFilter = defaultFilter,
            };
            return new WaitForDialog();
        }

        /// <summary>The host picks these paths in the open dialog.</summary>
        public static void Answer(params string[] paths)
        {
            if (!IsOpen) return;
            Pending = null;
            Result = paths.Select(Path.GetFullPath).ToArray();
            // Success follows whether any path came back, so Answer() with no paths ends the
            // dialog as a failed pick. In SimpleFileBrowser the user ends the dialog in its own
            // window instead.
            Success = Result.Length > 0;
        }

        /// <summary>The host closes the open dialog without a pick.</summary>
        public static void Cancel()
        {
            Pending = null;
            Success = false;
            Result = null;
        }
    }
}
