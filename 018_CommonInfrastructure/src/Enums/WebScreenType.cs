/*
 * Web screens by fixed value: None is 0, Membership is 1 and Referral is 2.
 */
namespace Common.Infrastructure.Enums;

public enum WebScreenType
{
    None = 0,
    Membership = 1,
    Referral = 2,
}
