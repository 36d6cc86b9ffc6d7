/*
 * Builds one shared AutoMapper configuration that copies base domain objects into their detail
 * types. Members that exist only on a detail type stay at their defaults for callers to fill.
 */
using AutoMapper;
using Valsadex.Domain.Models;
using Valsadex.Domain.Models.DTO;
using Valsadex.Services.Models;

namespace Valsadex.Services.Util.ObjectMapping
{
    public class AutoMapperCreator
    {
        private static readonly MapperConfiguration mapperConfiguration = 
            new MapperConfiguration(
                cfg => {
                    cfg.CreateMap<User, CompanyUserDetail>();
                    cfg.CreateMap<CompanyUser, CompanyUserDetail>();
                    cfg.CreateMap<PickupOrder, PickupOrderDetail>();
                    cfg.CreateMap<PickupRoute, PickupRouteDetail>();
                }
        );

        /// <summary>
        /// Each call creates a new mapper from the single static configuration.
        /// </summary>
        public static IMapper GetAutoMapper()
        {
            return AutoMapperCreator.mapperConfiguration.CreateMapper();
        }
    }
}
