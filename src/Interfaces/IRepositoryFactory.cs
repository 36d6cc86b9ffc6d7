/*
 * Gives services a single object from which every data repository can be reached. Helpers such as
 * CompanyUtil and OrderLogUtil take only this factory and fetch the repository they need at the
 * moment of each call.
 */
using Valsadex.Data.API;

namespace Valsadex.Services.Interfaces
{
    public interface IRepositoryFactory
    {
        IUserRepository UserRepository { get; }
        IExternalApplicationRepository ExternalApplicationRepository { get; }

        ICarRepository CarRepository { get; }

        ISecurityCodeRespository SecurityCodeRespository { get; }

        ICompanyRepository CompanyRepository { get; }

        ICompanyUserRespoitory CompanyUserRespoitory { get; }

        IOrdersRepository OrdersRepository { get; }

        IOrderImageRepository OrderImageRepository { get; }

        IPickupGroupRepository PickupGroupRepository { get; }

        IPostNumberRepository PostNumberRepository { get; }

        /// <summary>
        /// Used together with CompanyPickupGroupRepository to match companies to a post number.
        /// </summary>
        ICompanyPostNumberRepository CompanyPostNumberRepository { get; }

        IPickupImageRepository PickupImageRepository { get; }

        ICompanyPickupGroupRepository CompanyPickupGroupRepository { get; }

        IPickupRouteRepository PickupRouteRepository { get; }

        IOrderIssueMessageRepository OrderIssueMessageRepository { get; }

        /// <summary>
        /// Where order status changes are logged.
        /// </summary>
        IOrderLogRepository OrderLogRepository { get; }

        ICompanySmsSettingRepository CompanySmsSettingRepository { get; }
    }
}
