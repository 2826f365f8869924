namespace DalroDex.Core.Enumerators;

/// <summary>
/// The insurance lists served by /Cars/insurance/{type}.
/// </summary>
public enum InsuranceType
{
    Liability,
    FullCoverage
}
