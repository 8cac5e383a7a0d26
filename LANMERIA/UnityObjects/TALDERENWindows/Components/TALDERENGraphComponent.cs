/*
 * On each user update, passes the user's balance history to the current graph manager. Its boolean
 * result decides whether the graph or the "no balance history" object is shown.
 */
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
	public class TALDERENGraphComponent : TALDERENComponent
	{
		[SerializeField] private GameObject graphImageObject;
		[SerializeField] private GameObject noBalanceHistoryObject;

		public override void OnComponentUserUpdate(TALDERENUser user)
		{
			base.OnComponentUserUpdate(user);
			var areThereGraphs = TALDEREN.CurrentGraphManager.SetDataAndRender(user.BalanceHistory);
			graphImageObject.SetActive(areThereGraphs);
			noBalanceHistoryObject.SetActive(!areThereGraphs);
		}
	}
}
