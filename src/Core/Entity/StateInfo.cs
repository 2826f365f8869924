namespace DalroDex.Core.Entity;

/// <summary>
/// A US state as chosen for a car or its plate; Abbreviation is the two-letter code.
/// </summary>
public class StateInfo : BaseModel
{
    private string _abbreviation;
    public string Abbreviation { get => _abbreviation; set => SetProperty(ref _abbreviation, value); }
}
