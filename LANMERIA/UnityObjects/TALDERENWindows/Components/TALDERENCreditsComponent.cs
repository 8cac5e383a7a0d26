/*
 * Adds no behaviour of its own: each override only calls the base component.
 */
using LANMERIA.Users;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENCreditsComponent : TALDERENComponent
    {
        public override void OnComponentOpen(TALDERENUser user)
        {
            base.OnComponentOpen(user);
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();
        }
        
        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
        }
    }
}
