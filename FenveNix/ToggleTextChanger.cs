/*
 * Colors this object's TMP text with the active color while the assigned Toggle is on and the
 * inactive color while it is off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToggleTextChanger : MonoBehaviour
{
   /// <summary>
   /// Both colors default to white, so no visible change happens until they are set.
   /// </summary>
   public Color toggleActiveTextColor = Color.white;
   public Color toggleInactiveTextColor = Color.white;

   public Toggle toggle;

   private TMP_Text _text;

   private void Awake()
   {
      if (_text == null)
      {
         _text = GetComponent<TMP_Text>();
      }

      if (!_text)
      {
         Debug.LogError("No text found!", gameObject);
      }
      
      // Only later changes recolor the text; the starting color is not synced to the toggle's
      // initial state.
      toggle.onValueChanged.AddListener(OnToggleChanged);
   }

   void OnToggleChanged(bool newValue)
   {
      Debug.Log("Switch Toogle -> " + newValue);
      _text.color = newValue ? toggleActiveTextColor : toggleInactiveTextColor;
   }
}
