/*
 * Contract for security codes keyed by mobile number: a create-or-update, and a fetch that may
 * give null.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;

namespace Valsadex.Data.API
{
    public interface ISecurityCodeRespository : IRepository<SecurityCode>
    {
        Task CreateOrUpdateByMobile(SecurityCode securityCode);

        Task<SecurityCode?> GetSecurityCodeByMobile(string mobileNumber);
    }
}
