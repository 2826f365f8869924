namespace DalroDex.Core.Entity;

/// <summary>
/// One insurer of an insurance list.
/// </summary>
public class InsuranceResponse
{
    public string Id { get; set; }
    public string Name { get; set; }
}
