/*
 * Names request methods; GET is 1, not 0, because PUT comes first.
 */
namespace LANMERIA.Data
{
    public enum RestMethodType
    {
        PUT,
        GET,
        POST,
        DELETE,
        FETCH
    }
}
