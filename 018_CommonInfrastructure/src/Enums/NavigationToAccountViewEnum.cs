/*
 * Account views that navigation can target, with None as value 0.
 */
namespace Common.Infrastructure.Enums
{
    public enum NavigationToAccountViewEnum
    {
        None,
        Login,
        Activation,
        PasswordNotification,
        SubscriptionOverdue,
        ChooseLicense
    }
}
