/*
 * Distributor kinds. None is 0 and therefore the default, while the member named Default is 2.
 */
namespace Common.Infrastructure.Enums;

public enum DistributorType
{
    None, 
    Bramelin, 
    Default
}
