/*
 * Saves one-time security codes by mobile number, reading the stored code through the base
 * repository's First.
 */
using Microsoft.EntityFrameworkCore;
using Valsadex.Data.API;
using Valsadex.Domain.Models;

namespace Valsadex.Data.Repositories
{
    public class SecurityCodeRespository : Repository<SecurityCode>, ISecurityCodeRespository
    {
        public SecurityCodeRespository(DbContextOptions<ValsadexContext> options) : base(options)
        {
        }

        /// <summary>
        /// Keeps one code a mobile number; the expiry is stored in UTC.
        /// </summary>
        public async Task CreateOrUpdateByMobile(SecurityCode securityCode)
        {
            // A Local or Unspecified expiry is converted to UTC; a Utc one stays as it is.
            securityCode.Expiry = securityCode.Expiry.ToUniversalTime();
            SecurityCode? stored = await GetSecurityCodeByMobile(securityCode.Mobile);
            if (stored == null)
            {
                await Add(securityCode);
                return;
            }
            // Reusing the stored Id makes Update overwrite that row rather than add a second code
            // for the same mobile.
            securityCode.Id = stored.Id;
            await Update(securityCode);
        }

        public Task<SecurityCode?> GetSecurityCodeByMobile(string mobileNumber)
        {
            return First(c => c.Mobile == mobileNumber);
        }
    }
}
