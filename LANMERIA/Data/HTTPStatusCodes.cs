/*
 * Names ten standard HTTP status codes by their numeric values; other codes cast to it stay
 * unnamed.
 */
namespace LANMERIA.Data
{
    internal enum HTTPStatusCodes
    {
        OK = 200,
        Created = 201,
        NoContent = 204,
        BadRequest = 400,
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        InternalServerError = 500,
        BadGateway = 502,
        ServiceUnavailable = 503,
    }
}
