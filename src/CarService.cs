/*
 * Passes car operations straight through to the car repository from the shared factory and
 * forwards test-email requests to the injected email service. It adds no validation, mapping or
 * error handling of its own, so each method returns or throws whatever the repository or email
 * service does.
 */
using Valsadex.Data.API.Interfaces;
using Valsadex.Domain.Models;
using Valsadex.External.API;
using Valsadex.External.API.Email;
using Valsadex.Services.Email;
using Valsadex.Services.Interfaces;

namespace Valsadex.Services
{
    public class CarService : BaseService
    {
        private EmailService emailService;

        public CarService(IRepositoryFactory factory, EmailService emailService) : base(factory)
        {
            this.emailService = emailService;
        }

        public Task Add(Car car)
        {
            return RepositoryFactory.CarRepository.Add(car);
        }

        public Task Add(List<Car> cars)
        {
            return RepositoryFactory.CarRepository.Add(cars);
        }

        public Task<Car> GetById(string id)
        {
            return RepositoryFactory.CarRepository.GetById(id);
        }

        public Task<List<Car>> GetAllByColor(string color)
        {
            return RepositoryFactory.CarRepository.GetAllByColor(color);
        }

        public Task Update(Car car)
        {
            return RepositoryFactory.CarRepository.Update(car);
        }

        public Task DeleteById(string id)
        {
            return RepositoryFactory.CarRepository.DeleteById(id);
        }

        /// <summary>
        /// Runs synchronously and returns nothing, so the caller learns of a send failure only if
        /// SendTestEmail throws.
        /// </summary>
        public void SendEmail(string name, string email)
        {
            emailService.SendTestEmail(name, email);
        }
    }
}
