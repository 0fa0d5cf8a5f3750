/*
 * Account-view model contract. It raises CurrentViewChanged with an untyped view object and shows
 * the activation and overdue views asynchronously.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models;

public interface IAccountNavigationModel
{
    event Action<object> CurrentViewChanged;

    Task<bool> ShowActivationViewAsync(LicenseTypeEnum licenseType);

    Task ShowSubscriptionOverdueViewAsync();

    Task UpdateActivation(string userDataJson);
}
