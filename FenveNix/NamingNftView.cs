/*
 * Listens for the end of edits on the name and description fields, and turns each real change into
 * a command holding the previous and the new text, pushed into CommandManager as already executed.
 * NameCommand and DescriptionCommand set a field's text without notification and move the matching
 * _last value, so that restoring text records no new command. Saved baselines, set by LoadContent
 * or ValidateView, drive VerifyIfHadChanges and ResetToLastSavedChanges. ValidateView requires a
 * non-blank name before it stores both texts on the current item and in the save data.
 */
using System.Collections.Generic;
using FenveNix.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// Naming step: the asset's name and description. Each finished edit is recorded as an undoable
/// command; passing the step stores both on the current item and in the save data.
/// </summary>
public class NamingNftView : ValidatableView
{
    [SerializeField] private TMP_InputField nameInputField;
    [SerializeField] private TMP_InputField descriptionInputField;

    /// <summary>
    /// Text as of the last recorded edit or restore; it becomes the old value of the next command.
    /// </summary>
    private string _lastName = string.Empty;
    private string _lastDescription = string.Empty;
    /// <summary>
    /// Values as of the last load or pass, used for change detection and reset.
    /// </summary>
    private string _savedName = string.Empty;
    private string _savedDescription = string.Empty;

    public override void Initialize()
    {
        base.Initialize();
        // onEndEdit fires when editing ends, not on every keystroke, so one finished edit makes
        // one command.
        nameInputField.onEndEdit.AddListener(OnNameEdited);
        descriptionInputField.onEndEdit.AddListener(OnDescriptionEdited);
    }

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        GarageManager.instance.header.SetHeaderText("Name your Asset");
    }

    private void OnNameEdited(string newName)
    {
        // Ending an edit with the text unchanged records nothing, so the undo history gains no
        // entry that changes nothing.
        if (newName == _lastName)
        {
            return;
        }

        NameAssetCommand command = new NameAssetCommand();
        // Built before _lastName moves on, so the command holds the text as it was before this
        // edit.
        command.InitializeCommand(_lastName, newName, this);
        CommandManager.SavedExecutedCommand(command);
        _lastName = newName;
    }

    private void OnDescriptionEdited(string newDescription)
    {
        if (newDescription == _lastDescription)
        {
            return;
        }

        DescriptionAssetCommand command = new DescriptionAssetCommand();
        command.InitializeCommand(_lastDescription, newDescription, this);
        CommandManager.SavedExecutedCommand(command);
        _lastDescription = newDescription;
    }

    public void NameCommand(string newName)
    {
        // Moving _lastName along means the next real edit is compared against the restored text.
        nameInputField.SetTextWithoutNotify(newName);
        _lastName = newName;
    }

    public void DescriptionCommand(string newDescription)
    {
        descriptionInputField.SetTextWithoutNotify(newDescription);
        _lastDescription = newDescription;
    }

    public void ResetUI()
    {
        NameCommand(string.Empty);
        DescriptionCommand(string.Empty);
        // Clearing the baselines too means that a fresh screen counts as unchanged only while both
        // fields are empty.
        _savedName = _savedDescription = string.Empty;
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        ResetUI();
    }

    public override void LoadContent()
    {
        base.LoadContent();
        // With no naming in the save data, the fields and baselines are left as they are.
        NftData.NFT_Naming naming = Save_Load.instance.currentData.nft_naming;
        if (naming != null)
        {
            NameCommand(naming.Name);
            DescriptionCommand(naming.Description);
            _savedName = naming.Name;
            _savedDescription = naming.Description;
        }
    }

    public override bool VerifyIfHadChanges()
    {
        // Compares the live field text, so an edit still in progress already counts; with "Axe"
        // saved and "Axe2" typed, the result is true.
        return nameInputField.text != _savedName || descriptionInputField.text != _savedDescription;
    }

    public override void ResetToLastSavedChanges()
    {
        // Restores both texts without recording commands, so the undo history is left as it is.
        NameCommand(_savedName);
        DescriptionCommand(_savedDescription);
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        if (goBack)
        {
            return true;
        }

        // A name of only spaces is rejected; the description may be empty.
        if (string.IsNullOrWhiteSpace(nameInputField.text))
        {
            validationError = "Your asset needs a name!";
            return false;
        }

        NftDetails currentNft = GarageStorageData.Instance.GetCurrentNFT();
        currentNft.Name = nameInputField.text;
        currentNft.Description = descriptionInputField.text;
        // Each pass replaces the naming in the save data with a new object.
        Save_Load.instance.currentData.nft_naming = new NftData.NFT_Naming(currentNft.Name, currentNft.Description);
        // New baselines make VerifyIfHadChanges false straight after the step is passed.
        _savedName = currentNft.Name;
        _savedDescription = currentNft.Description;
        return true;
    }
}
