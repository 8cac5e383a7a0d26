/*
 * Lists selectable wallets; NONE is first, so the default value means none.
 */
namespace LANMERIA
{
    public enum TALDERENAvailableWallets
    {
        NONE,
        ANCHOR,
        WOMBAT,
    }
}
