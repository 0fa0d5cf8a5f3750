/*
 * License states in the order NewUser, Trial and License, numbered 0 to 2.
 */
namespace Common.Infrastructure.Enums;

public enum LicenseTypeEnum
{
    NewUser, Trial, License
}
