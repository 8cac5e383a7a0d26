/*
 * Transaction permission window that also shows a product name and a price. Each is set through a
 * chained setter that returns the window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace LANMERIA.UnityObjects.TALDERENWindows
{
	public class TALDERENProductPermissionWindow : TALDERENTransactionPermissionWindow
	{
		[UnityEngine.HeaderAttribute("------ TALDEREN Product Permission Window ------")]
		[UnityEngine.SpaceAttribute(10)]
		
		[SerializeField]
		private Image productImage;
		[SerializeField]
		private TMP_Text productName;
		[SerializeField]
		private TMP_Text productCost;
		
		internal TALDERENProductPermissionWindow SetProductImage(Sprite productSprite)
		{
			return this;
		}
		
		internal TALDERENProductPermissionWindow SetProductName(string name)
		{
			productName.text = name;
			return this;
		}
		
		internal TALDERENProductPermissionWindow SetProductPrice(string price)
		{
			// On desktop, the price text is shown exactly as it was passed in.
			if (QUDOUI.IsDesktopUI) {
				productCost.text = price;
			}
			else {
				// Outside desktop, "10" becomes "10" followed by a bold TALDEREN label in
				// TALDERENSymbolColor, using TextMeshPro rich text.
				productCost.text = price + " <color=" + QUDOUI.TALDERENSymbolColor + "><b>TALDEREN</b></color>";
			}

			return this;
		}
	}
}
