using TMPro;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace LANMERIA.UnityObjects.TALDERENWindows
{
	/// <summary>
	/// Declares no members of its own; everything comes from TALDERENWindow.
	/// </summary>
	public class TALDERENMultiSelectorWindow : TALDERENWindow
	{
	}
}
