using FenveNix.UI;

using UnityEngine;
using UnityEngine.UI;

public class MainView : View
{
	public Button previewNFTButton;
	public Button loadNFTButton;
	public Button createNFTButton;

	// Start is called before the first frame update
	void Start()
	{
		previewNFTButton.onClick.AddListener(OnPreviewRequested);
		loadNFTButton.onClick.AddListener(OnNFTLoadRequested);
		createNFTButton.onClick.AddListener(OnNFTCreateRequested);
	}

	private void OnPreviewRequested()
	{
		// Each action stops early when a TALDEREN login is required.
		if (LoginController.instance.LoginTALDERENRequiredError())
		{
			return;
		}
		
		PreviewNftView.instance.LoadPreviewContent();
	}

	private void OnNFTLoadRequested()
	{
		if (LoginController.instance.LoginTALDERENRequiredError())
		{
			return;
		}
		
		HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);
		GarageManager.instance.LoadContent();
	}

	private void OnNFTCreateRequested()
	{
		if (LoginController.instance.LoginTALDERENRequiredError())
		{
			return;
		}
		
		// Clears the loaded flags, data and save path so creation starts a new item rather than editing a loaded or
		// previewed one.
		GarageManager.instance.isLoaded = false;
		Save_Load.instance.isLoaded = false;
		Save_Load.instance.DestroyData();
		HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);
		GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Create, null);
	}
}
