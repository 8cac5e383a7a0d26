/*
 * Base for menus that fill themselves from SaveMenuData and write back to it.
 */
using UnityEngine;

public class MenuBase : MonoBehaviour
{
    public virtual void LoadContent(SaveMenuData data){}
    public virtual void SaveContent(SaveMenuData data){}
}
