/*
 * Codes a ValidationFailureException carries to tell callers which rule failed.
 */
namespace Valsadex.Common.Exceptions
{
    public enum ExceptionCodes
    {
        USER_REGISTRATION_USER_EXISTS,
        COMPANY_USER_EXISTS,
        REMOVE_COMPANY_USER_HAS_ROUTE
    }
}
