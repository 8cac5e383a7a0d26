/*
 * Bug report form built on the permission dialog. On open it hides the QUDOUI overlay, takes a
 * screenshot of the rendered frame, and then fills in the date, the category dropdown and the
 * screenshot preview. Accepting checks the title and description, builds a BugReportContent, and
 * passes it first to the static report action and then to CurrentUser.ReportBug; the base accept
 * flow then closes the window. Both callbacks are static, so every instance shares them, and they
 * are set through the chained setters before opening. Closing clears the form, the user, the
 * report action and the screenshot.
 */
using System;
using System.Collections;
using System.Globalization;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
// ReSharper disable CommentTypo

// ReSharper disable once CheckNamespace
namespace LANMERIA.UnityObjects.TALDERENWindows
{
	public class TALDERENNewBugWindow : TALDERENPermissionWindow
	{
		[UnityEngine.HeaderAttribute("------ TALDEREN New Bug Window ------")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.HeaderAttribute("Inputs")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.SerializeField]
		private TMP_InputField title;
		[UnityEngine.SerializeField]
		private TMP_InputField description;
		
		[UnityEngine.HeaderAttribute("Texts")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.SerializeField]
		private TMP_Text date;
		
		[UnityEngine.HeaderAttribute("Dropdown")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.SerializeField]
		private TMP_Dropdown categoryDropdown;
		
		[UnityEngine.HeaderAttribute("Button")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Button removeUploadImageButton;
		
		[UnityEngine.HeaderAttribute("Objects")]
		[UnityEngine.SpaceAttribute(10)]
		
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Image uploadImage;
		
		/// <summary>
		/// Static, so a value set through one instance is seen by all of them. ClearWindow resets
		/// the report action on close, but the completion action is cleared only inside the
		/// callback that OnAccepted passes to QUDOUI.Warn.
		/// </summary>
		private static Action<BugReportContent> _currentReportAction;
		private static Action _onTALDERENBugReportComplete;
		private Texture2D _screenshotTakenForBugReport;

		#region Innate Methods

		internal TALDERENNewBugWindow SetReportAction(Action<BugReportContent> reportAction)
		{
			_currentReportAction = reportAction;
			return this;
		}
		internal TALDERENNewBugWindow SetBugReportCompleteAction(Action bugReportComplete)
		{
			_onTALDERENBugReportComplete = bugReportComplete;
			return this;
		}

		internal override void OnOpen()
		{
			StartCoroutine(DelayedOpen());
		}
		
		/// <summary>
		/// Opening runs as a coroutine. The overlay is hidden first, and waiting for the end of the
		/// frame lets that frame render without it before CaptureScreenshotAsTexture reads the
		/// screen. base.OnOpen and FillWindow run only after this, because FillWindow builds the
		/// preview sprite from the captured texture.
		/// </summary>
		private IEnumerator DelayedOpen()
		{
			QUDOUI.ForceHide();

			yield return new WaitForEndOfFrame();

			_screenshotTakenForBugReport = ScreenCapture.CaptureScreenshotAsTexture();
			
			QUDOUI.ForceShow();

			base.OnOpen();
			FillWindow();
			AddListeners();
		}

		internal override void OnClose()
		{
			RemoveListeners();
			ClearWindow();

			base.OnClose();
		}

		#endregion

		#region Listeners

		/// <summary>
		/// Declining also runs the completion action. The base flow then passes false to the
		/// permission callback and closes the window.
		/// </summary>
		internal override void OnDeclined()
		{
			//Check if there is a callback action
			try {
				_onTALDERENBugReportComplete?.Invoke();
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was a problem when calling back the bug report action!\n" + e.Message + "\n" + e.StackTrace);
			}
			
			base.OnDeclined();
		}

		internal override void OnAccepted()
		{
			// If the title or description is empty, the window stays open with a warning, and
			// neither the callbacks nor the base accept flow run.
			if (string.IsNullOrEmpty(title.text) || string.IsNullOrEmpty(description.text)) {
				QUDOUI.Warn("You need to fill both the Title and Description");
				return;
			}
			
			//Check if there's an action to invoke in the server
			var bugReport = CreateBugReportFromWindow();

			// A report action that throws is only logged, so the report still reaches ReportBug.
			try {
				_currentReportAction?.Invoke(bugReport);
			}
			catch (Exception e) {
				TALDERENUtils.PrintError("There was an error when invoking 'bugReportAction'!\n" + e.Message + "\n" + e.StackTrace);
			}

			// The warning callback reads only the static completion action. It therefore still
			// works after base.OnAccepted below has closed the window and ClearWindow has nulled
			// CurrentUser. It then nulls the action, so a later report needs it set again.
			CurrentUser?.ReportBug(bugReport, (successful, errorMessage) 
				=> QUDOUI.Warn(successful ? "The bug was reported" : errorMessage, () =>
					{
						//Check if there is a callback action
						try {
							_onTALDERENBugReportComplete?.Invoke();
						}
						catch (Exception e) {
							TALDERENUtils.PrintError("There was a problem when calling back the bug report action!\n" + e.Message + "\n" + e.StackTrace);
						}
						
						_onTALDERENBugReportComplete = null;
					})
				);
			
			base.OnAccepted();
		}

		#endregion
		
		#region Utility
		
		private void FillWindow()
		{
			if (date) {
				date.text = DateTime.Now.ToString("d", CultureInfo.CurrentCulture);
			}

			// The options are rebuilt on every open from TALDEREN.BugCategories. On desktop that list
			// must not be empty, or reading options[value] for the report throws.
			categoryDropdown.options.Clear();
			
			foreach (var s in TALDEREN.BugCategories) {
				categoryDropdown.options.Add(new TMP_Dropdown.OptionData{text = s});
			}
			
			// Off desktop, an empty option is added after the categories. Index 0 still selects
			// the first category, or selects the empty option when BugCategories is empty, which
			// gives a Category of "".
			if (!QUDOUI.IsDesktopUI) {
				categoryDropdown.options.Add(new TMP_Dropdown.OptionData{text = ""});
			}
			
			categoryDropdown.value = 0;
			categoryDropdown.RefreshShownValue();

			uploadImage.sprite = Sprite.Create(_screenshotTakenForBugReport,
				Rect.MinMaxRect(0, 0, _screenshotTakenForBugReport.width, _screenshotTakenForBugReport.height), Vector2.one * .5f);
			uploadImage.gameObject.SetActive(true);
		}

		private void AddListeners()
		{
			if (removeUploadImageButton) {
				removeUploadImageButton.onClick.AddListener(OnRemoveUploadImageButton);
			}
			
			// The window subscribes only while open, so it closes itself if a user update leaves
			// bug reporting disabled. RemoveListeners removes this handler on close and on
			// destroy.
			if (CurrentUser != null) {
				CurrentUser.OnUserUpdate += OnUserUpdate;
			}
		}

		private void RemoveListeners()
		{
			if (removeUploadImageButton) {
				removeUploadImageButton.onClick.RemoveAllListeners();
			}
			if (CurrentUser != null) {
				CurrentUser.OnUserUpdate -= OnUserUpdate;
			}
		}

		internal override void OnDestroy()
		{
			base.OnDestroy();
			RemoveListeners();
		}

		private void OnUserUpdate()
		{
			if (!TALDERENGame.HasBugReportEnabled) {
				Close();
			}
		}

		/// <summary>
		/// Hiding the preview and dropping the texture means the report is sent with a null
		/// ImageUpload.
		/// </summary>
		private void OnRemoveUploadImageButton()
		{
			uploadImage.gameObject.SetActive(false);
			_screenshotTakenForBugReport = null;
		}
		
		private void ClearWindow()
		{
			if (title) {
				title.text = "";
			}
			if (description) {
				description.text = "";
			}
			if (date) {
				date.text = "";
			}
			
			CurrentUser = null;
			_currentReportAction = null;
			_screenshotTakenForBugReport = null;
		}
		
		private BugReportContent CreateBugReportFromWindow()
		{
			return new BugReportContent {
				BugTitle = title.text,
				Description = description.text,
				Category = categoryDropdown.options[categoryDropdown.value].text,
				ImageUpload = _screenshotTakenForBugReport
			};
		}

		#endregion
	}
}
