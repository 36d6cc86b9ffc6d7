/*
 * Runs one end-to-end scenario against a file database, with mail and SMS written to files under
 * an out folder beside the program. It wires the repository factory, mapper, encryptor, senders
 * and services by hand. It then drives registration, company setup and order creation in order,
 * because each step needs ids returned by the earlier ones. Finally it waits for the notice files
 * and prints the order, its company and where the messages landed.
 */
using System.Net.Mail;
using Microsoft.Extensions.Logging;
using Valsadex.Common.Logging;
using Valsadex.Data;
using Valsadex.Domain.Models;
using Valsadex.External.API.Email;
using Valsadex.Services;
using Valsadex.Services.Email;
using Valsadex.Services.Util;
using Valsadex.Services.Util.ObjectMapping;
using Valsadex.Services.Util.SMS;
using Valsadex.Stubs;

// One short scenario: a customer and a company admin register, a company is set up for post
// number 0150 and one pickup group, and the customer's order there is assigned and announced.
string folder = Path.Combine(AppContext.BaseDirectory, "out");
if (Directory.Exists(folder))
{
    // Removing the whole folder resets the database and clears old mail, so the wait below cannot
    // end early on a file from an earlier run.
    Directory.Delete(folder, true);
}
string mailFolder = Directory.CreateDirectory(Path.Combine(folder, "mail")).FullName;
string smsFile = Path.Combine(folder, "sms.txt");

var factory = new RepositoryFactory("Data Source=" + Path.Combine(folder, "valsadex.db"));
var mapper = new ServiceModelAutoMapper();
var encryptor = new Encryptor(new EncryptionSettings { EncryptionSalt = "c2FsdCBvZiB0aGUgZXhhbXBsZQ==" });
// With a pickup directory the SMTP client writes each message as a file into mailFolder instead of
// connecting to a server.
var smtp = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = mailFolder };
var emailService = new EmailService(new EmailConfiguration { SenderName = "Valsadex", SenderEmail = "post@valsadex.example" }, new SmtpEmailSender(smtp));
var smsService = new SMSService(factory, new FileSMSSender(smsFile), new SMSConfig { SenderName = "Valsadex", OTPDescription = "Your code: " },
    new CustomerMessageDesriptionConfig { OrderCreated = "We have your order.", OrderPickedUp = "Your order is picked up.", OrderCancelled = "Your order is cancelled." });
using var loggerFactory = LoggerFactory.Create(builder => builder.AddConsole());

var users = new UserService(factory, encryptor);
var companies = new CompanyService(factory, mapper);
var groups = new PickupGroupService(factory);
var orders = new OrderService(factory, mapper, emailService, smsService, new PelmeVoLogger<OrderService>(loggerFactory.CreateLogger<OrderService>()));

User customer = await users.RegisterUser(new User { Name = "Kari Nordmann", Email = "kari@example.com", Mobile = "4791111111", Password = "kari-secret" });
User admin = await users.RegisterUser(new User { Name = "Ola Hansen", Email = "ola@example.com", Mobile = "4792222222", Password = "ola-secret" });

Company company = await companies.AddNewCompany(new Company { Name = "Hent og Bring AS" });
PickupGroup furniture = await groups.AddNewPickupGroup(new PickupGroup { Name = "Furniture", IsActive = true });
// The company and group must exist first, because their ids come from the objects the two Add
// calls returned.
await companies.AddGroupToCompany(company.Id, furniture.Id);
await companies.AddCompanyPostNumber(company.Id, new List<CompanyPostNumber> { new CompanyPostNumber { PostNumber = "0150" } });
await companies.AddUserToCompany(new CompanyUser { CompanyId = company.Id, UserId = admin.Id, IsCompanyAdmin = true });

// PostNo 0150 and the group id match the post number and group the company was given above.
PickupOrder order = await orders.AddNewPickupOrder(new PickupOrder { Name = "Old sofa", Message = "By the front door", Address = "Storgata 1", PostNo = "0150", PickupgroupId = furniture.Id }, customer.Id);
await orders.CompleteOrderCreation(order.Id, customer.Id);

var detail = await orders.GetOrderById(order.Id);
Console.WriteLine($"Order {detail.Id}: {detail.Name}, {detail.Address} {detail.PostNo}");
// The ! assumes the order has a pickup company by now; GetById is then asked for that id.
Console.WriteLine($"  group {detail.GroupName}, status {detail.Status}, company {(await companies.GetById(detail.PickupCompanyId!)).Name}, customer {detail.UserPhoneNumber}");

// The notices go out without being awaited by the service: wait a little for them.
for (int i = 0; i < 100 && (Directory.GetFiles(mailFolder).Length == 0 || !File.Exists(smsFile)); i++)
{
    // At most 100 rounds of 50 ms, about five seconds; the loop ends as soon as a mail file and
    // the SMS file both exist.
    await Task.Delay(50);
}
foreach (string mail in Directory.GetFiles(mailFolder))
{
    Console.WriteLine($"Mail to the company admin: {mail}");
}
Console.WriteLine($"SMS to the customer: {smsFile}");
Console.Write(File.ReadAllText(smsFile));
